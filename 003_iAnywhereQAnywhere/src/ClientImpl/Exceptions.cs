using System;

namespace iAnywhere.QAnywhere.ClientImpl
{
	internal class BeanRepositoryException : Exception
	{
		public BeanRepositoryException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// No bean matched.
	/// </summary>
	internal class NotFoundException : BeanRepositoryException
	{
		public NotFoundException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Thrown by a VetoableChangeListener to stop a change before it reaches the database.
	/// </summary>
	internal class ChangeVetoException : Exception
	{
		public ChangeVetoException(string message) : base(message)
		{
		}
	}
}
