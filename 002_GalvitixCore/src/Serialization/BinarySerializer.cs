/*
 * Stores a T in a file with BinaryFormatter, and on load limits which types the stream may name.
 * Load and Save are the hooks that SerializerBase calls. Simple assembly style lets stored data
 * bind even after the assembly version changes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

namespace Galvitix.Core.Serialization
{
    class BinarySerializer<T> : SerializerBase<T> where T : new()
    {
        public BinarySerializer(string file) : base(file)
        {
        }

        protected override T Load(FileInfo file)
        {
            using (Stream fileStream = file.Open(FileMode.Open))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
                // Every type named in the stream goes through RestrictedBinder. A rejected type
                // throws SerializationException, which SerializerBase.Load catches before falling
                // back to defaults.
                formatter.Binder = new RestrictedBinder();
                T newData = (T)formatter.Deserialize(fileStream);
                fileStream.Close();
                return newData;
            }
        }

        protected override void Save(T data, FileInfo file)
        {
            using (Stream fileStream = file.Create())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
                formatter.Serialize(fileStream, data);
                fileStream.Close();
            }
        }

        /// <summary>
        /// Only lets the data's own assembly and basic system types be deserialized.
        /// </summary>
        private sealed class RestrictedBinder : SerializationBinder
        {
            private static readonly string[] ms_allowedSystemNamespaces =
                { "System", "System.Collections", "System.Collections.Generic", "System.Globalization" };

            /// <summary>
            /// Compares assembly simple names only, so version differences are ignored. Types from
            /// T's own assembly are taken as found. From the core library, only non-delegate types
            /// in the listed namespaces pass: System.Collections.Generic.List`1 passes, but a type
            /// in System.IO does not. Any other assembly throws.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                string simpleName = new AssemblyName(assemblyName).Name;
                Assembly ownAssembly = typeof(T).Assembly;
                Assembly systemAssembly = typeof(object).Assembly;
                Type type = null;
                if (simpleName == ownAssembly.GetName().Name)
                {
                    type = ownAssembly.GetType(typeName);
                }
                else if (simpleName == systemAssembly.GetName().Name)
                {
                    type = systemAssembly.GetType(typeName);
                    // Delegate types and the delegate holder sit in the allowed System namespace,
                    // so the namespace test alone would let them through.
                    if (type != null && (typeof(Delegate).IsAssignableFrom(type)
                        || type.FullName == "System.DelegateSerializationHolder"
                        || Array.IndexOf(ms_allowedSystemNamespaces, type.Namespace) < 0))
                    {
                        type = null;
                    }
                }
                if (type == null)
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }
        }
    }
}
