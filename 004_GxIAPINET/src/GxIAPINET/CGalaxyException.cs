/*
 * Exception that carries an integer status code beside its message, so callers can branch on
 * GetErrorCode, for example on the INVALID_PARAMETER code thrown when an unknown offline callback
 * is unregistered.
 */
using Microsoft.VisualC;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.CodeDom.Compiler;

namespace GxIAPINET
{
	public class CGalaxyException : Exception
	{
		private int m_emErrorCode;

		public CGalaxyException(int emErrorCode, string strDescription)
			: base(strDescription)
		{
			m_emErrorCode = emErrorCode;
		}

		public int GetErrorCode()
		{
			return m_emErrorCode;
		}
	}
}
