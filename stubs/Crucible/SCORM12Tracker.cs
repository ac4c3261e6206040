// Stand-in for the LMS's SCORM 1.2 tracker (Crucible.Tracking). It prints the score and completion
// it would send to the LMS.
using System;
using UnityEngine;

namespace Crucible.Tracking
{
	public class SCORM12Tracker : MonoBehaviour
	{
		public float Score;
		public Func<bool> CompletionPredicate = () => false;

		public void Commit() { Debug.Log("[LMS] score " + Score + ", " + (CompletionPredicate() ? "completed" : "incomplete")); }
		public void Close() { Debug.Log("[LMS] closed"); }
	}
}
