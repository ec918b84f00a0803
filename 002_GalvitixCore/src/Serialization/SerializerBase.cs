/*
 * Holds one value of type T with the file it lives in and leaves the file format to subclasses
 * through the protected Load and Save overloads. The public Load falls back to a default value
 * when the file is missing or unreadable, and writes a new file only in the missing case. Save
 * creates the folder if needed and logs failures instead of throwing.
 */
using System;
using System.IO;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Serialization
{
    abstract class SerializerBase<T> : ISerializer<T> where T : new()
    {
        private T m_data;
        private readonly FileInfo m_file;

        #region Abstract methods

        protected abstract T Load(FileInfo file);

        protected abstract void Save(T data, FileInfo file);

        #endregion // Abstract methods

        #region Properties

        public T Data
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }

        #endregion // Properties

        #region Constructors

        protected SerializerBase(string file)
        {
            m_file = new FileInfo(file);
        }

        #endregion // Constructors

        #region Methods

        public void Load()
        {
            if (m_file.Exists)
            {
                try
                {
                    m_data = Load(m_file);
                }
                catch (Exception ex)
                {
                    if (Log.Error())
                    {
                        Log.Error($"Exception caught while trying to deserialize {typeof(T).Name} from {m_file.FullName}. Will load using default values.", ex);
                    }
                    // The unreadable file stays on disk until the next Save overwrites it.
                    Reset();
                }
            }
            else
            {
                Reset();
                Save();
            }
        }

        public void Save()
        {
            try
            {
                // directory doesn't exist, probably app first load
                if (!m_file.Directory.Exists)
                {
                    m_file.Directory.Create();
                }
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error($"Exception caught while trying to create directory '{m_file.Directory}' in SerializerBase.Save()", ex);
                }
            }
            try 
            {
                // Attempted even if creating the directory failed; that case then fails here and
                // is logged again.
                Save(m_data, m_file);
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error($"Exception caught while trying to serialize {typeof(T).Name} to {m_file.FullName}. Changes weren't saved.", ex);
                }
            }
        }

        public void Reset()
        {
            // For value types default(T) is non-null and is used as is. For reference types it is
            // null, so an instance comes from the parameterless constructor that the new()
            // constraint guarantees.
            m_data = (default(T) != null) ? default(T) : Activator.CreateInstance<T>();
        }

        #endregion //Methods
    }
}
