// Stand-in for Unity's UnityEngine.AudioSource and AudioClip: silent, but a source keeps its settings and plays for its clip's length in simulated time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_PlayOnAwake = true;
		bool m_Playing;
		double m_Start;
		float m_Time;

		public AudioClip clip { get => m_Clip; set => m_Clip = value; }
		public float volume { get => m_Volume; set => m_Volume = value; }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

		double m_OneShotEnd;

		public bool isPlaying => (m_Playing && m_Clip != null && (m_Loop || Engine.s_Time - m_Start < m_Clip.length)) || Engine.s_Time < m_OneShotEnd;

		public float time
		{
			get
			{
				if (!isPlaying)
					return m_Time;
				float t = (float)(Engine.s_Time - m_Start);
				return m_Loop && m_Clip.length > 0 ? t % m_Clip.length : t;
			}
			set
			{
				m_Time = value;
				m_Start = Engine.s_Time - value;
			}
		}

		public void Play()
		{
			m_Start = Engine.s_Time - m_Time;
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Time = 0;
			m_OneShotEnd = 0;
		}

		public void PlayOneShot(AudioClip clip)
		{
			m_OneShotEnd = System.Math.Max(m_OneShotEnd, Engine.s_Time + clip.length);
		}

		/// <summary>
		/// There is no OnDisable, so disabling the source leaves it playing here. Unity stops a
		/// source when it is disabled.
		/// </summary>
		void OnEnable()
		{
			if (m_PlayOnAwake && m_Clip != null)
				Play();
		}
	}
}
