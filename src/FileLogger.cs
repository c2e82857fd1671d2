/*
 * Lazily created singleton guarded by one lock. Each Log call reopens the file in append mode,
 * writes one line and closes it. Writing happens only when a file name is set and test mode is on.
 */
using System;
using System.IO;
using UnityEngine;

//파일로그를 생성합니다.
public class FileLogger
{
	public enum ELogType
	{
		LOG,
		WARNING,
		ERROR,
	}
	
	private static FileLogger Instance;	
	
	private StreamWriter sw = null;
	private string strLogFileName = null;
		
	private FileLogger()
	{
		strLogFileName = null;
	}
	
	private static object lockObject = new object();
	
	public static FileLogger getInstance
	{
		get
		{
			lock(lockObject)
			{
				if (FileLogger.Instance == null)
				{
					FileLogger.Instance = new FileLogger();
					// Log locks lockObject again while it is already held here; C# locks are
					// reentrant, so this does not deadlock.
					FileLogger.Instance.Log("---------------------------- Start Log ----------------------------");
				}
				
				return FileLogger.Instance;
			}
		}
	}
	
	public void Open(string sFileName, bool alreadyLog)
	{
		if(string.IsNullOrEmpty(sFileName)) return;
		
		// Throwing here keeps a second writer from being opened; Log always pairs Open with Close
		// inside the lock.
		if(sw != null)
			throw new InvalidOperationException("Logger is already open");
		
		sw = new StreamWriter(sFileName, alreadyLog);
		sw.AutoFlush = true;
	}
	
	public void Close()
	{
		if(sw != null)
		{
			sw.Close();
			sw = null;
		}
	}
	
	public void Log(string log)
	{
		Log(ELogType.LOG, log);	
	}	
	
	public void Log(ELogType logType, string log)
	{
		if(string.IsNullOrEmpty(strLogFileName)) return;
		
		if(DataManager.isTestMode == false) return;
		
		lock(lockObject)
		{
			Open(strLogFileName, true);
			
			// The line is written as [type][date and 12-hour time] message.
			sw.WriteLine("[{0}][{1}] {2}", logType.ToString(), DateTime.Now.ToString("yyyyMMdd hh:mm:ss"), log);
			
			Close();
		}
	}
	
}
