/*
 * Runs a WMI query once, at construction, and reads properties from its results. The single-value
 * getters read the first returned object, and the plural getters return one entry per object in
 * collection order. Every read goes through GetProperty, which logs and returns null for a null
 * object, a null name or an exception. Integer reads turn that null into 0 and string reads into
 * an empty string. With the parameterless constructor both fields stay null, so the single-value
 * getters log and return those empty values.
 */
using System;
using System.Management;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Utils.SystemInformation
{
    internal class SystemInfoProvider
    {
        private readonly ManagementObject m_managementObject;
        private readonly ManagementObjectCollection m_collection;

        public SystemInfoProvider()
        {

        }

        public SystemInfoProvider(string queryString)
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(queryString);
            m_collection = searcher.Get();

            // Keeps only the first result; if the query returns nothing, m_managementObject stays
            // null and single reads fall back to empty values.
            foreach (ManagementObject obj in m_collection)
            {
                m_managementObject = obj;
                break;
            }
        }

        public ManagementObjectCollection ManagementObjectCollection
        {
            get
            {
                return m_collection;
            }
        }

        public int GetIntegerProperty(string propertyName)
        {
            return GetIntegerProperty(m_managementObject, propertyName);
        }

        public int[] GetIntegerProperties(string propertyName)
        {
            // The arrays are sized from the collection count, so their length equals the number of
            // returned objects.
            int[] ints = new int[m_collection.Count];
            int i = 0;
            
            foreach (ManagementObject obj in m_collection)
            {
                ints[i] = GetIntegerProperty(obj, propertyName);
                i++;
            }

            return ints;
        }

        public int GetIntegerProperty(ManagementObject managementObject, string propertyName)
        {
            object resultObject = GetProperty(managementObject, propertyName);

            try
            {
                // Parses through the value's text, e.g. a UInt32 of 4096 becomes "4096" and then
                // 4096. A value above int.MaxValue, such as a large 64-bit size, makes int.Parse
                // throw OverflowException, which is logged and yields 0.
                return resultObject == null ? 0 : int.Parse(resultObject.ToString());
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Failed casting property '{0}' from management object '{1}' to int. Returning empty value.", propertyName, managementObject.Path), ex);
                }

                return 0;
            }
        }

        public string GetStringProperty(string propertyName)
        {
            return GetStringProperty(m_managementObject, propertyName);
        }

        public string[] GetStringProperties(string propertyName)
        {
            string[] strings = new string[m_collection.Count];
            int i = 0;

            foreach (ManagementObject obj in m_collection)
            {
                strings[i] = GetStringProperty(obj, propertyName);
                i++;
            }

            return strings;
        }

        public string GetStringProperty(ManagementObject managementObject, string propertyName)
        {
            object resultObject = GetProperty(managementObject, propertyName);
            // A missing, failed or null property becomes an empty string rather than null.
            return resultObject == null ? string.Empty : resultObject.ToString();
        }

        private object GetProperty(ManagementObject managementObject, string propertyName)
        {
            if (managementObject == null)
            {
                if (Log.Error())
                {
                    Log.Error("Trying to get property '{0}' from null management object. Returning empty value", propertyName);
                }

                return null;
            }

            if (propertyName == null)
            {
                if (Log.Error())
                {
                    Log.Error("Trying to get null property from management object '{0}'. Returning empty value", managementObject.Path);
                }

                return null;
            }

            try
            {
                // Reading a property name the object does not have throws, and this is caught
                // below, logged and returned as null.
                return managementObject[propertyName];
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Exception caught while trying to get property '{0}' from management object '{1}'. Returning empty value.", propertyName, managementObject.Path), ex);
                }

                return null;
            }
        }
    }
}
