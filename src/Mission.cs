/*
 * Shared lifecycle for timed flight missions. A subclass sets TimeTilEnd and calls StartMission,
 * which marks the mission started, launches the jet and resets score; Update counts the clock down
 * each frame and calls FinishedMission at zero, where the subclass grades the flight and calls
 * EndMission. EndMission freezes the jet, shows and animates the results panel with stat graphs,
 * stars, score and message, and stores the score and stars for the current mission. Started and
 * Finished gate each step, and MainOutput and TargetOutput hold the readout strings the missions
 * fill in.
 */
using UnityEngine;

public abstract class Mission
{
    public bool Started
        = false;
    public bool Finished
        = false;
    /// <summary>
    /// Seconds left; set by each subclass before base.StartMission and counted down only while
    /// Started and not Finished.
    /// </summary>
    public float TimeTilEnd
        = 0.0f;

    public FlightControls Jet;
    public FlightManager Manager;

    public string MainOutput;
    public string TargetOutput;

    public int Score = 0;
    /// <summary>
    /// Star count from 0 to 3; EndMission reads it to light the star icons and forces it to 0 on
    /// failure.
    /// </summary>
    public int Star = 0;

    public Mission(FlightManager manager)
    {
        Manager = manager;
        Jet = manager.Jet;
    }

    public virtual void StartMission()
    {
        Started = true;

        // Sets the rigidbody velocity to 375 along the jet's forward direction.
        Jet.rigidbody.velocity
            = Jet.transform.forward * 375.0f;

        Manager.GuiRoot.FindChild("TextOutput")
                                .gameObject.SetActiveRecursively(false);

        // Subclasses call this last, so these resets come after their own setup and before any
        // Update tick.
        Manager.DistanceTraveled = 0.0f;
        Score = 0;
        Star = 0;
    }

    /// <summary>
    /// Subclasses grade the flight and call EndMission before calling this; if this ran first,
    /// Finished would already be true and EndMission would return without showing results.
    /// </summary>
    public virtual void FinishedMission()
    {
        Finished = true;

        MainOutput = string.Empty;
        TargetOutput = string.Empty;
    }

    public virtual void EndMission(bool passed, string desc)
    {
        // Makes the results sequence run at most once per mission instance.
        if (Finished == true)
        {
            return;
        }

        Finished = true;
        // Kinematic mode stops physics from moving the jet further.
        Jet.rigidbody.isKinematic = true;

        MainOutput = string.Empty;
        TargetOutput = string.Empty;

        // Enable it
        Manager.MissionAchieved.gameObject
                                    .SetActiveRecursively(true);

        Transform back = Manager.MissionAchieved
                                        .FindChild("Back");

        Transform titleMainContents
            = Manager.MissionAchieved
                    .FindChild("TopTitle/TopUI");

        // Retrieve the mission subtitle
        SpriteText subtitle
            = titleMainContents.FindChild("Mission")
                                .GetComponent<SpriteText>();


        // Set the starting positions of the achieved pannel
        back.localPosition
            += new Vector3(0.0f, -700.0f, 0.0f);
        // These offsets are undone by the MoveBy calls near the end, which slide the panel up 700
        // and the title pieces down 150, so the panel animates into its laid-out position.
        titleMainContents.localPosition
            += new Vector3(0.0f, 150.0f, 0.0f);
        subtitle.transform.localPosition
            += new Vector3(0.0f, 150.0f, 0.0f);

        Transform roundGraphLift = back.FindChild("LiftGraph/Fill");
        Transform roundGraphDrag = back.FindChild("DragGraph/Fill");
        Transform roundGraphThrust = back.FindChild("ThrustGraph/Fill");
        Transform roundGraphWeight = back.FindChild("WeightGraph/Fill");

        // Scale factor for the graph fills: a plane stat of 0.5 gives an x scale of 7.
        float maxGraph = 14.0f;

        // Fills start collapsed on x, wait half a second, then grow over half a second to their
        // stat width.
        roundGraphLift.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        roundGraphDrag.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        roundGraphWeight.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        roundGraphThrust.localScale = new Vector3(0.0f, 1.0f, 1.0f);

        Animator.Instance.WaitFor(roundGraphLift, 0.5f);
        Animator.Instance.WaitFor(roundGraphDrag, 0.5f);
        Animator.Instance.WaitFor(roundGraphWeight, 0.5f);
        Animator.Instance.WaitFor(roundGraphThrust, 0.5f);

        Animator.Instance.ScaleTo(roundGraphLift,
                                    new Vector3(maxGraph * Manager.Data.PlaneLift, 1.0f, 1.0f),
                                    0.5f);
        Animator.Instance.ScaleTo(roundGraphDrag,
                                    new Vector3(maxGraph * Manager.Data.PlaneDrag, 1.0f, 1.0f),
                                    0.5f);
        Animator.Instance.ScaleTo(roundGraphWeight,
                                    new Vector3(maxGraph * Manager.Data.PlaneWeight, 1.0f, 1.0f),
                                    0.5f);
        Animator.Instance.ScaleTo(roundGraphThrust,
                                    new Vector3(maxGraph * Manager.Data.PlaneThrust, 1.0f, 1.0f),
                                    0.5f);

        // Hides the in-flight GUI while the results panel is up.
        Manager.GuiRoot.gameObject.SetActiveRecursively(false);

        // Set the negative / positive values
        if (passed == true)
        {
            // Set the description
            subtitle.Text = "MISSION SUCCESS";

            // On success both results buttons are enabled and their panels brought in.
            Transform saveAircraftButton
                    = back.FindChild("SaveAircraft/SaveAircraftButton");
            Transform freeFlyButton
                    = back.FindChild("FreeFlyButton/FreeFlyButton");

            saveAircraftButton.GetComponent<UIButton>()
                                .controlIsEnabled = true;
            freeFlyButton.GetComponent<UIButton>()
                                .controlIsEnabled = true;

            UIPanel freeFlyPanel
                        = freeFlyButton.parent
                            .GetComponent<UIPanel>();
            freeFlyPanel.StartTransition("Bring In Forward");

            Transform saveAircraftMenu
                        = Manager.SaveAircraftButton;
            UIPanel saveAircraftPanel
                        = saveAircraftMenu.GetComponent<UIPanel>();
            saveAircraftPanel.StartTransition("Bring In Forward");
            saveAircraftMenu.FindChild("Text").GetComponent<SpriteText>().Text = "SAVE AIRCRAFT";

            // Enable the gui for clicking again
            foreach (Transform child
                        in freeFlyButton.parent)
            {
                child.gameObject.layer
                        = LayerMask.NameToLayer("GUI");
            }

            foreach (Transform child
                        in saveAircraftMenu)
            {
                child.gameObject.layer
                        = LayerMask.NameToLayer("GUI");
            }
        }
        else
        {
            // A failed mission never keeps stars, whatever the subclass set.
            Star = 0;

            // Set the description
            subtitle.Text = "MISSION FAILED";

            Transform saveAircraftButton
                    = back.FindChild("SaveAircraft/SaveAircraftButton");
            Transform freeFlyButton
                    = back.FindChild("FreeFlyButton/FreeFlyButton");

            // On failure the buttons are disabled and their panels dismissed.
            saveAircraftButton.GetComponent<UIButton>()
                                .controlIsEnabled = false;
            freeFlyButton.GetComponent<UIButton>()
                                .controlIsEnabled = false;

            UIPanel freeFlyPanel
                        = freeFlyButton.parent
                            .GetComponent<UIPanel>();

            freeFlyPanel.StartTransition("Dismiss Forward");

            Transform saveAircraftMenu
                        = Manager.SaveAircraftButton;
            UIPanel saveAircraftPanel
                        = saveAircraftMenu.GetComponent<UIPanel>();
            saveAircraftPanel.StartTransition("Dismiss Forward");
            saveAircraftMenu.FindChild("Text").GetComponent<SpriteText>().Text = "SAVE AIRCRAFT";

            // Enable the gui for clicking again
            foreach (Transform child
                        in freeFlyButton.parent)
            {
                child.gameObject.layer
                        = LayerMask.NameToLayer("GUI");
            }

            foreach (Transform child
                        in saveAircraftMenu)
            {
                child.gameObject.layer
                        = LayerMask.NameToLayer("GUI");
            }

        }

        // Stars are all hidden first, then 1, 2 or 3 are turned back on; any other Star value
        // leaves none shown.
        Transform star1 = back.FindChild("Star1");
        Transform star2 = back.FindChild("Star2");
        Transform star3 = back.FindChild("Star3");

        star1.gameObject.SetActiveRecursively(false);
        star2.gameObject.SetActiveRecursively(false);
        star3.gameObject.SetActiveRecursively(false);

        if (Star == 1)
        {
            star1.gameObject.SetActiveRecursively(true);
        }
        else if (Star == 2)
        {
            star1.gameObject.SetActiveRecursively(true);
            star2.gameObject.SetActiveRecursively(true);
        }
        else if (Star == 3)
        {
            star1.gameObject.SetActiveRecursively(true);
            star2.gameObject.SetActiveRecursively(true);
            star3.gameObject.SetActiveRecursively(true);
        }

        SpriteText score = back.FindChild("Score").GetComponent<SpriteText>();
        // The int is formatted with thousands separators; zero shows as 0.
        score.Text = string.Format("{0:#,###,##0.##}", Score);

        // The back panel waits half a second before sliding up 700; the subtitle is given two
        // waits and the title one before each slides down 150.
        Animator.Instance
                .WaitFor(back, 0.5f);

        Animator.Instance
                .WaitFor(subtitle.transform, 0.5f);

        Animator.Instance
                .WaitFor(titleMainContents, 0.5f);

        Animator.Instance
                .MoveBy(back,
                        new Vector3(0, 700.0f, 0),
                        Space.Self,
                        1.0F);

        Animator.Instance
                .WaitFor(subtitle.transform, 0.5f);
        Animator.Instance
                .MoveBy(titleMainContents,
                        new Vector3(0, -150.0F, 0),
                        Space.Self,
                        0.5F);

        Animator.Instance
                .MoveBy(subtitle.transform,
                        new Vector3(0, -150.0F, 0),
                        Space.Self,
                        0.5F);

        // Retrieve the description object
        SpriteText description
            = back.FindChild("MissionDescription")
                        .GetComponent<SpriteText>();

        // Set the new description
        description.Text = desc;
        // Stores the final score and star count under the current mission's ID.
        Manager.Data.SetScore(Manager.Data.CurrentMission.ID, Score, Star);
    }

    /// <summary>
    /// Subclasses call this at the end of their own Update, so their sampling for the frame happens
    /// before the clock may expire.
    /// </summary>
    public virtual void Update(float dt)
    {
        if (Started == true)
        {
            if (Finished == false)
            {
                // A TimeTilEnd of 10 expires after about 10 seconds of frames; it is clamped to 0
                // so it never shows negative.
                TimeTilEnd -= Time.deltaTime;
                if (TimeTilEnd <= 0.0F)
                {
                    TimeTilEnd = 0.0F;
                    FinishedMission();
                }
            }
        }

        // Clears the readouts on every frame after finishing, including any text a subclass wrote
        // earlier in the same Update.
        if (Finished == true)
        {
            MainOutput = string.Empty;
            TargetOutput = string.Empty;
        }
    }
}
