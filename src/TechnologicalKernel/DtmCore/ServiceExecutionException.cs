/*
 * Exception type that carries only a message, with no inner exception.
 */
using System;

namespace TechnologicalKernel.DtmCore
{
	internal class ServiceExecutionException : Exception
	{
		public ServiceExecutionException(string message) : base (message)
		{}
	}
}
