namespace iAnywhere.QAnywhere.ClientImpl
{
	internal enum ChangeEventType
	{
		ADD,
		REMOVE,
		REMOVE_FILTER,
		UPDATE,
		UPDATE_FILTER,
		UPSERT
	}

	internal delegate void ChangeListener(ChangeEvent evt);

	internal delegate void VetoableChangeListener(ChangeEvent evt);

	/// <summary>
	/// A change to a bean repository. Bean is null for changes made by a filter.
	/// </summary>
	internal class ChangeEvent
	{
		public ChangeEvent(ChangeEventType type, object bean)
		{
			Type = type;
			Bean = bean;
		}

		public ChangeEventType Type { get; private set; }

		public object Bean { get; private set; }
	}
}
