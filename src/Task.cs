/*
 * Keeps deferred calls on one hidden Runner, which is made on first use and kept across scene
 * loads. Each frame the Runner takes scaled delta time off every task not made in that same frame.
 * It then removes the tasks that are stopped or have run down, and calls the action only of those
 * not stopped. So a seconds value of 0 or less fires on the next frame, and a stopped task never
 * fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A call deferred by scaled game time. It never runs inside DeferredCall (0 means the next frame)
/// and survives scene loads.
/// </summary>
public class Task
{
	float timeLeft;
	Action action;
	int frameMade;
	bool stopped;

	public static Task DeferredCall(float seconds, Action action)
	{
		Task task = new Task();
		task.timeLeft = seconds;
		task.action = action;
		task.frameMade = Time.frameCount;
		if (Runner.instance == null)
		{
			GameObject runnerObject = new GameObject("TaskRunner");
			Runner.instance = runnerObject.AddComponent<Runner>();
			UnityEngine.Object.DontDestroyOnLoad(runnerObject);
		}
		Runner.instance.tasks.Add(task);
		return task;
	}

	public void Stop()
	{
		stopped = true;
	}

	class Runner : MonoBehaviour
	{
		public static Runner instance;
		public List<Task> tasks = new List<Task>();

		void Update()
		{
			foreach (Task task in tasks.ToArray())
			{
				if (task.frameMade == Time.frameCount)
				{
					continue;
				}
				task.timeLeft -= Time.deltaTime;
				if (task.stopped || task.timeLeft <= 0f)
				{
					tasks.Remove(task);
					if (!task.stopped)
					{
						task.action();
					}
				}
			}
		}
	}
}
