/*
 * Log levels from Error at zero to Verbose at four.
 */
using UnityEngine;

namespace ZendeskSDK
{
	public enum LogLevel
	{
		Error,
		Warn,
		Info,
		Debug,
		Verbose
	}
}
