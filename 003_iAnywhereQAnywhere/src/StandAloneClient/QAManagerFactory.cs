using System.Collections;
using iAnywhere.Data.UltraLite;
using iAnywhere.QAnywhere.ClientImpl;

namespace iAnywhere.QAnywhere.StandAloneClient
    {
    /// <summary>
    /// This factory class can create <c>QAManager</c> and <c>QATransactionalManager</c>
    /// objects based on different property sets.  The singleton instance returned
    /// by <c>Instance</c> is a platform specific implementation that is provided
    /// with the runtime libraries.
    /// </summary>
    public abstract class QAManagerFactory
        {
        /// <summary>
        /// Null until Instance is first read. Nothing in this class resets it afterwards.
        /// </summary>
        private static QAManagerFactory instance = null;

        /// <summary>
        /// Get the singleton instance of the QAManagerFactory
        /// </summary>
        public static QAManagerFactory Instance
            {
            get
                {
                // The factory is built lazily on the first read of Instance rather than when the
                // type loads, so no implementation object exists until a caller asks for one.
                // Later reads find the field set and return the same object.
                if (instance == null)
                    {
                    // The concrete type is chosen here and nowhere else. Callers only see the
                    // abstract QAManagerFactory, which is why its constructor is protected.
                    instance = new QAManagerFactoryImpl();
                    }

                return instance;
                }
            }

        /// <summary>
        /// Only derived implementations can be created.
        /// </summary>
        protected QAManagerFactory()
            {
            }

        /// <summary>
        /// Create a QAManager instance based on a .ini configuration file.
        /// </summary>
        /// <param name="iniFile">The configuration file.</param>
        public abstract QAManager CreateQAManager(string iniFile);

        /// <summary>
        /// Create a QAManager instance based on a hashtable containing name value
        /// pairs that represent the properties you wish to configure the QAManager with.  
        /// You can use the properties in
        /// <see cref="iAnywhere.QAnywhere.StandAloneClient.ManagerPropertyNames"/>
        /// </summary>
        /// <param name="properties">The configuration properties.</param>
        public abstract QAManager CreateQAManager(Hashtable properties);

        /// <summary>
        /// Create a QAManager instance and use the default configuration.  
        /// </summary>
        public abstract QAManager CreateQAManager();

        /// <summary>
        /// Create a QATransactionalManager instance based on a .ini configuration file.
        /// </summary>
        /// <param name="iniFile">The configuration file.</param>
        public abstract QATransactionalManager CreateQATransactionalManager(string iniFile);

        /// <summary>
        /// Create a QATransactionalManager instance based on a hashtable containing name value
        /// pairs that represent the properties you wish to configure the QAManager with.  
        /// You can use the properties in
        /// <see cref="iAnywhere.QAnywhere.StandAloneClient.ManagerPropertyNames"/>
        /// </summary>
        /// <param name="properties">The configuration properties.</param>
        public abstract QATransactionalManager CreateQATransactionalManager(Hashtable properties);

        /// <summary>
        /// Create a QATransactionalManager instance and use the default configuration.  
        /// </summary>
        public abstract QATransactionalManager CreateQATransactionalManager();
        }
    }
