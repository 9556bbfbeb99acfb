/*
 * Makes QAnywhere managers from a property table. Every overload ends in the Hashtable one: the
 * file overloads first parse name=value lines through ReadProperties, and the parameterless ones
 * pass an empty table. QAManagerImpl keeps the table it is given, and QATransactionalManagerImpl
 * only adds the transactional interface, so both kinds expose Properties the same way.
 */
using System.Collections;
using System.IO;

namespace iAnywhere.QAnywhere.StandAloneClient
    {
    /// <summary>
    /// The implementation that <c>QAManagerFactory.Instance</c> creates. Each manager keeps the
    /// properties it was made with.
    /// </summary>
    internal class QAManagerFactoryImpl : QAManagerFactory
        {
        public override QAManager CreateQAManager(string iniFile)
            {
            return CreateQAManager(ReadProperties(iniFile));
            }

        public override QAManager CreateQAManager(Hashtable properties)
            {
            return new QAManagerImpl(properties);
            }

        public override QAManager CreateQAManager()
            {
            return CreateQAManager(new Hashtable());
            }

        public override QATransactionalManager CreateQATransactionalManager(string iniFile)
            {
            return CreateQATransactionalManager(ReadProperties(iniFile));
            }

        public override QATransactionalManager CreateQATransactionalManager(Hashtable properties)
            {
            return new QATransactionalManagerImpl(properties);
            }

        public override QATransactionalManager CreateQATransactionalManager()
            {
            return CreateQATransactionalManager(new Hashtable());
            }

        /// <summary>
        /// The name=value lines of the file; section headers and lines starting with ';' or '#'
        /// are passed over. A missing file throws FileNotFoundException.
        /// </summary>
        private static Hashtable ReadProperties(string iniFile)
            {
            Hashtable properties = new Hashtable();
            foreach (string raw in File.ReadAllLines(iniFile))
                {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                // eq > 0 drops lines with no '=' or with an empty name, which is how headers such
                // as [client] are passed over. Keys from every section land in one table.
                if (eq > 0 && !line.StartsWith(";") && !line.StartsWith("#"))
                    {
                    // Only the first '=' splits, so a value may contain more. Both sides are
                    // trimmed, so 'LOG_FILE = client.log' maps LOG_FILE to client.log, and a later
                    // repeat of a name overwrites the earlier value.
                    properties[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            return properties;
            }
        }

    internal class QAManagerImpl : QAManager
        {
        private Hashtable properties;

        public QAManagerImpl(Hashtable properties)
            {
            // The table is kept by reference, so later changes the caller makes to it show through
            // Properties.
            this.properties = properties;
            }

        public Hashtable Properties
            {
            get
                {
                return properties;
                }
            }
        }

    internal class QATransactionalManagerImpl : QAManagerImpl, QATransactionalManager
        {
        public QATransactionalManagerImpl(Hashtable properties) : base(properties)
            {
            }
        }
    }
