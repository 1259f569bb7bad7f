/*
 * A log entry's timestamp and text, and a queue type that holds such entries.
 */
using System;
using System.Collections.Generic;

namespace TalleRa
{
	public struct LogInfo
	{
        public DateTime LogTime { get; set; }
        public string Info { get; set; }
	}

	public class LogInfo_Queue:Queue<LogInfo>
	{
		
	}
}
