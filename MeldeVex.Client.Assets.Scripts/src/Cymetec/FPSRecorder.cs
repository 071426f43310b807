using UnityEngine;
using System.Collections.Generic;

using Container = System.Collections.Generic.Dictionary<string, object>;

namespace Cymetec
{
	/// <summary>
	/// Tracks per-period FPS count, min, max, running mean and variance, then reports them as a
	/// "sys.framerate" event when the period elapses.
	/// </summary>
	public class FPSRecorder : MonoBehaviour
	{
		//dump these stats at a certain period in seconds
		
		//statistics
		int m_n;
		float m_high;
		float m_low;
		
		//stddev
		float m_oldM;
		float m_newM;
		float m_oldS;
		float m_newS;
		
		//sampling
		float m_periodEnd;
		float m_periodLength = 60.0f; //60s ... default
		
		public FPSRecorder()
		{
			Reset();
		}
		
		public void Init(float _sampling_period)
		{
			m_periodLength = _sampling_period;
			Reset();
		}
		
		void Reset()
		{
			m_n = 0;
			
			m_high = 0.0f;
			m_low = float.MaxValue;
			
			m_oldM = 0.0f;
			m_newM = 0.0f;
			m_oldS = 0.0f;
			m_newS = 0.0f;
			
			// MaxValue keeps the period from ending until the first sample sets the real end time.
			m_periodEnd = float.MaxValue;
			//keep period length!
		}
		
		public void RecordAndReset(string _scene_name)
		{
			//record and reset
			if ( m_n > 1 )
			{
				TrackFramerate(_scene_name, m_newM, m_low, m_high, m_n, Mathf.Sqrt(m_newS/(m_n-1)));
				Reset();
			}
		}

		public void Update()
		{
			// A zero delta, for example while paused, would make 1/deltaTime infinite.
			if ( Time.deltaTime <= 0.0f )
				return;
			
			float fps = 1.0f/Time.deltaTime;
			float t = Time.realtimeSinceStartup;
		
			//first tick
			m_n++;
			
			//fastest record
			if ( m_high < fps )
				m_high = fps;
			
			//slowest record
			if ( m_low > fps )
				m_low = fps;
			
			//calculate
			if ( m_n == 1 )
			{
				m_oldM = m_newM = fps;
				m_oldS = 0;
				m_periodEnd = t + m_periodLength;
			}
			else
			{
				//M = M(-1) + (x-M(-1))/n
				//S = S(-1) + (x-M(-1))(x-M)
				m_newM = m_oldM + ( fps - m_oldM ) / m_n;
				// Welford's update keeps the variance numerically stable. For fps 30 then 60:
				// M=45, S=0+(60-30)*(60-45)=450, stddev=sqrt(450/1)≈21.2.
				m_newS = m_oldS + ( fps - m_oldM ) * ( fps - m_newM );
				
				m_oldM = m_newM;
				m_oldS = m_newS;
			}
			
			//record the data (m_newM, low, high, num, m_newS/(m_n-1))
			//reset
			if ( t > m_periodEnd )
			{
				// The report is labelled with the scene active when the period ends, not
				// necessarily the one where every frame was sampled.
				string level = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
				RecordAndReset(level);
			}
		}

		// Track framerate metrics
		private void TrackFramerate(string _scene, float _fps_average, float _fps_low, float _fps_high, int _fps_samples, float _fps_stddev)
		{
			Container eventComponents = new Dictionary<string, object> ();
			eventComponents ["scene"] = _scene;
			eventComponents ["fps_average"] = _fps_average;
			eventComponents ["fps_low"] = _fps_low;
			eventComponents ["fps_high"] = _fps_high;
			eventComponents ["fps_samples"] = _fps_samples;
			eventComponents ["fps_stddev"] = _fps_stddev;
			// The battery read gives -1 if the native call returns non-numeric text.
			eventComponents ["battery_level"] = NativeInfo.GetBatteryLevel ();

			CymetecPlatform.Instance.TrackCustomEvent ("sys.framerate", eventComponents);
		}
	}
}
