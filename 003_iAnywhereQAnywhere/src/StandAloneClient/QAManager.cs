namespace iAnywhere.QAnywhere.StandAloneClient
    {
    /// <summary>
    /// A messaging manager, made by <c>QAManagerFactory</c>.
    /// </summary>
    public interface QAManager
        {
        }

    /// <summary>
    /// A manager whose work is committed or rolled back as a whole.
    /// </summary>
    public interface QATransactionalManager : QAManager
        {
        }
    }
