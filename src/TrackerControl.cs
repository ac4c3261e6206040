/*
 * A static holder for one SCORM12Tracker. Setup must run before RegisterScore or EndTracker.
 */
using UnityEngine;
using Crucible.Tracking;

public static class TrackerControl{
    public static SCORM12Tracker tracker;

    public static void Setup(SCORM12Tracker t) {
        tracker = t;
    }



    public static void RegisterScore(float score)
    {
        // Only a higher score is stored: if 85 is already saved, registering 70 keeps 85.
        if (score > tracker.Score)
        {
            tracker.Score = score;
        }

        // Any registered score marks the activity complete before committing.
        tracker.CompletionPredicate = () => true;
        tracker.Commit();
    }

    public static void EndTracker()
    {
        tracker.Commit();
        tracker.Close();
    }
}
