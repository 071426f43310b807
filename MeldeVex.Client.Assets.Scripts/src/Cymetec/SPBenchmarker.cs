/*
 * Exposes one eagerly created SPBenchmarker through Instance, and the private constructor stops
 * other code from making more.
 */
using UnityEngine;
using System;

namespace Cymetec
{
	public class SPBenchmarker
	{
		private static SPBenchmarker instance = new SPBenchmarker();

		private DateTime startTime;
		private DateTime previousMilestoneTime;
		private string previousMilestoneName;

		private SPBenchmarker()
		{
		}

		public static SPBenchmarker Instance 
		{
			get
			{
				return instance;
			}
		}

		public void MarkMilestone(string name)
		{
		}
	}
}
