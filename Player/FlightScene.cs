public static class FlightScene { public static void Build() { } }
