using System.Collections.Generic;

// Orders the task list: completed tasks first, then by progress (higher first), then by ID.
public class TaskComparer : IComparer<TaskInfo>
{
	public int Compare(TaskInfo t1, TaskInfo t2)
	{
		bool done1 = (float)t1.ProgressProcent >= 1f;
		bool done2 = (float)t2.ProgressProcent >= 1f;
		if (done1 != done2)
		{
			return done1 ? -1 : 1;
		}
		int byProgress = ((float)t2.ProgressProcent).CompareTo((float)t1.ProgressProcent);
		if (byProgress != 0)
		{
			return byProgress;
		}
		return ((int)t1.ID).CompareTo((int)t2.ID);
	}
}
