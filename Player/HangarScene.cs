public static class HangarScene { public static void Build() { } }
