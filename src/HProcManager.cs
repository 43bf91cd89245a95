using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Queue of calls run on the main thread by a runner object each frame. Any thread may queue;
/// a call never runs inline, delays are seconds of Time.time, and ClearProc drops the pending
/// calls of a tag. RunInThread starts its call on a worker thread once it is due.
/// </summary>
public class HProcManager : MonoBehaviour
{
	public delegate void CallbackFunc();
	public delegate void CallbackFuncArg(object a_objArg);

	class ProcItem
	{
		public CallbackFunc cb;
		public CallbackFuncArg cbArg;
		public object objArg;
		public float fDelay;
		public int nFrames;
		public string strTag = string.Empty;
		public bool bThread;
		public bool bStamped;
		public float fRunTime;
		public int nRunFrame;
	}

	private static List<ProcItem> m_ltProcs = new List<ProcItem>();
	private static HProcManager m_instance = null;
	private static int m_nMainThreadId = -1;

	/// <summary>
	/// Makes the runner object whose Update runs the queue. A new runner starts with an empty
	/// queue, as at the start of the app.
	/// </summary>
	public static void Init()
	{
		if (m_instance != null)
			return;

		lock (m_ltProcs)
		{
			m_ltProcs.Clear();
		}

		GameObject obj = new GameObject("HProcManager");
		DontDestroyOnLoad(obj);
		m_instance = obj.AddComponent<HProcManager>();
	}

	/// <summary>
	/// Records the calling thread as the main thread, so calls queued on it are timed at once.
	/// </summary>
	public static void InitThread()
	{
		m_nMainThreadId = Thread.CurrentThread.ManagedThreadId;
	}

	public static void RunOnMainThread(CallbackFunc a_cb, float a_fDelay = 0f, int a_nFrames = 0, string a_strTag = "")
	{
		AddProc(new ProcItem { cb = a_cb, fDelay = a_fDelay, nFrames = a_nFrames, strTag = a_strTag });
	}

	public static void RunOnMainThread(CallbackFuncArg a_cb, object a_objArg, float a_fDelay = 0f, int a_nFrames = 0, string a_strTag = "")
	{
		AddProc(new ProcItem { cbArg = a_cb, objArg = a_objArg, fDelay = a_fDelay, nFrames = a_nFrames, strTag = a_strTag });
	}

	/// <summary>
	/// Runs a_nFrames frames later (the next frame by default).
	/// </summary>
	public static void RunNextFrameOnMainThread(CallbackFunc a_cb, string a_strTag = "", int a_nFrames = 1)
	{
		AddProc(new ProcItem { cb = a_cb, nFrames = a_nFrames, strTag = a_strTag });
	}

	public static void RunNextFrameOnMainThread(CallbackFuncArg a_cb, object a_objArg)
	{
		AddProc(new ProcItem { cbArg = a_cb, objArg = a_objArg, nFrames = 1 });
	}

	public static void RunInThread(CallbackFuncArg a_cb, object a_objArg)
	{
		AddProc(new ProcItem { cbArg = a_cb, objArg = a_objArg, bThread = true });
	}

	/// <summary>
	/// a_nPriority is not used: every thread call runs at normal priority.
	/// </summary>
	public static void RunInThread(CallbackFunc a_cb, float a_fDelay, int a_nFrames, string a_strTag, int a_nPriority)
	{
		AddProc(new ProcItem { cb = a_cb, fDelay = a_fDelay, nFrames = a_nFrames, strTag = a_strTag, bThread = true });
	}

	/// <summary>
	/// Drops every pending call queued under a_strTag, delayed ones included.
	/// </summary>
	public static void ClearProc(string a_strTag)
	{
		lock (m_ltProcs)
		{
			m_ltProcs.RemoveAll(p => p.strTag == a_strTag);
		}
	}

	static void AddProc(ProcItem a_item)
	{
		// Time can only be read on the main thread; calls from other threads are timed by the
		// runner when it first sees them.
		if (Thread.CurrentThread.ManagedThreadId == m_nMainThreadId)
			Stamp(a_item);

		lock (m_ltProcs)
		{
			m_ltProcs.Add(a_item);
		}
	}

	static void Stamp(ProcItem a_item)
	{
		a_item.fRunTime = Time.time + a_item.fDelay;
		a_item.nRunFrame = Time.frameCount + a_item.nFrames;
		a_item.bStamped = true;
	}

	void Update()
	{
		List<ProcItem> ltDue = new List<ProcItem>();

		lock (m_ltProcs)
		{
			for (int i = 0; i < m_ltProcs.Count; i++)
			{
				ProcItem item = m_ltProcs[i];
				if (!item.bStamped)
					Stamp(item);

				if (Time.time >= item.fRunTime && Time.frameCount >= item.nRunFrame)
					ltDue.Add(item);
			}
			m_ltProcs.RemoveAll(p => ltDue.Contains(p));
		}

		// Calls queued while these run wait for the next frame.
		for (int i = 0; i < ltDue.Count; i++)
		{
			ProcItem item = ltDue[i];
			if (item.bThread)
			{
				Thread thread = new Thread(() => Run(item));
				thread.IsBackground = true;
				thread.Start();
			}
			else
			{
				Run(item);
			}
		}
	}

	static void Run(ProcItem a_item)
	{
		// One failing call is logged, as Unity logs an exception, and does not stop the others.
		try
		{
			if (a_item.cb != null)
				a_item.cb();
			else if (a_item.cbArg != null)
				a_item.cbArg(a_item.objArg);
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
	}
}
