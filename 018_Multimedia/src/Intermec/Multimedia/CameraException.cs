/*
 * Declares a camera exception that only forwards its message to System.Exception.
 */
using System;

namespace Intermec.Multimedia
{
	public class CameraException : System.Exception
	{
		public CameraException(string Message)
			: base (Message) 
		{
		}
	}
}
