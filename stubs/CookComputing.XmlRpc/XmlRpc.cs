// Replacement of the CookComputing.XmlRpc library (stubs/CookComputing.XmlRpc), with only the
// members that Galvitix calls: a proxy of an interface whose methods are XML-RPC calls, made
// over HTTP POST to the URL the interface names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Xml;

namespace CookComputing.XmlRpc
{
    /// <summary>
    /// An XML-RPC struct; nested structs are XmlRpcStruct, arrays object[].
    /// </summary>
    [Serializable]
    public class XmlRpcStruct : Hashtable
    {
        public XmlRpcStruct()
        {
        }

        protected XmlRpcStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// The URL the calls of an interface go to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public class XmlRpcUrlAttribute : Attribute
    {
        public XmlRpcUrlAttribute(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }
    }

    /// <summary>
    /// The name of the XML-RPC method a method calls.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class XmlRpcMethodAttribute : Attribute
    {
        public XmlRpcMethodAttribute(string method)
        {
            Method = method;
        }

        public string Method { get; private set; }
    }

    /// <summary>
    /// The service answered a call with a fault.
    /// </summary>
    public class XmlRpcFaultException : Exception
    {
        public XmlRpcFaultException(int faultCode, string faultString)
            : base(faultString)
        {
            FaultCode = faultCode;
            FaultString = faultString;
        }

        public int FaultCode { get; private set; }
        public string FaultString { get; private set; }
    }

    public static class XmlRpcProxyGen
    {
        /// <summary>
        /// A proxy whose methods make the XML-RPC calls their attributes name.
        /// </summary>
        public static T Create<T>()
        {
            // The proxy is a remoting transparent proxy, so T must be an interface or a
            // MarshalByRefObject. The library generates a proxy that derives from
            // XmlRpcClientProtocol; this one does not. Casting it to IXmlRpcProxy to set Url,
            // Timeout or credentials therefore fails here, and the URL comes only from
            // XmlRpcUrlAttribute.
            return (T)new XmlRpcProxy(typeof(T)).GetTransparentProxy();
        }
    }

    internal class XmlRpcProxy : RealProxy
    {
        private readonly string m_url;

        public XmlRpcProxy(Type type)
            : base(type)
        {
            var url = (XmlRpcUrlAttribute)Attribute.GetCustomAttribute(type, typeof(XmlRpcUrlAttribute));
            m_url = url == null ? null : url.Uri;
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var method = (MethodInfo)call.MethodBase;
            try
            {
                var name = (XmlRpcMethodAttribute)Attribute.GetCustomAttribute(method, typeof(XmlRpcMethodAttribute));
                object result = Call(name == null ? method.Name : name.Method, call.Args);
                return new ReturnMessage(Convert(result, method.ReturnType), null, 0, call.LogicalCallContext, call);
            }
            catch (Exception ex)
            {
                return new ReturnMessage(ex, call);
            }
        }

        private object Call(string methodName, object[] args)
        {
            var request = new StringBuilder();
            request.Append("<?xml version=\"1.0\"?><methodCall><methodName>").Append(Escape(methodName)).Append("</methodName><params>");
            foreach (object arg in args)
            {
                request.Append("<param>");
                WriteValue(request, arg);
                request.Append("</param>");
            }
            request.Append("</params></methodCall>");

            byte[] body = Encoding.UTF8.GetBytes(request.ToString());
            var webRequest = (HttpWebRequest)WebRequest.Create(m_url);
            webRequest.Method = "POST";
            webRequest.ContentType = "text/xml";
            webRequest.ContentLength = body.Length;
            using (Stream stream = webRequest.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            var document = new XmlDocument { XmlResolver = null };
            using (var response = (HttpWebResponse)webRequest.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                document.Load(stream);
            }

            XmlNode fault = document.SelectSingleNode("/methodResponse/fault/value");
            if (fault != null)
            {
                var faultStruct = (XmlRpcStruct)ReadValue(fault);
                throw new XmlRpcFaultException(System.Convert.ToInt32(faultStruct["faultCode"]), (string)faultStruct["faultString"]);
            }

            XmlNode value = document.SelectSingleNode("/methodResponse/params/param/value");
            return value == null ? null : ReadValue(value);
        }

        private static void WriteValue(StringBuilder xml, object value)
        {
            xml.Append("<value>");
            if (value is int)
            {
                xml.Append("<int>").Append(((int)value).ToString(CultureInfo.InvariantCulture)).Append("</int>");
            }
            else if (value is bool)
            {
                xml.Append("<boolean>").Append((bool)value ? "1" : "0").Append("</boolean>");
            }
            else if (value is double)
            {
                xml.Append("<double>").Append(((double)value).ToString("R", CultureInfo.InvariantCulture)).Append("</double>");
            }
            else if (value is DateTime)
            {
                xml.Append("<dateTime.iso8601>").Append(((DateTime)value).ToString("yyyyMMdd'T'HH':'mm':'ss", CultureInfo.InvariantCulture)).Append("</dateTime.iso8601>");
            }
            else if (value is IDictionary)
            {
                xml.Append("<struct>");
                foreach (DictionaryEntry member in (IDictionary)value)
                {
                    xml.Append("<member><name>").Append(Escape(member.Key.ToString())).Append("</name>");
                    WriteValue(xml, member.Value);
                    xml.Append("</member>");
                }
                xml.Append("</struct>");
            }
            else if (value is IEnumerable && !(value is string))
            {
                xml.Append("<array><data>");
                foreach (object item in (IEnumerable)value)
                {
                    WriteValue(xml, item);
                }
                xml.Append("</data></array>");
            }
            else
            {
                xml.Append("<string>").Append(Escape(value == null ? string.Empty : value.ToString())).Append("</string>");
            }
            xml.Append("</value>");
        }

        private static object ReadValue(XmlNode value)
        {
            XmlElement typed = null;
            foreach (XmlNode child in value.ChildNodes)
            {
                if (child is XmlElement)
                {
                    typed = (XmlElement)child;
                    break;
                }
            }

            // A value without a type element is a string.
            if (typed == null)
            {
                return value.InnerText;
            }

            switch (typed.Name)
            {
                case "int":
                case "i4":
                    return int.Parse(typed.InnerText.Trim(), CultureInfo.InvariantCulture);
                case "boolean":
                    return typed.InnerText.Trim() == "1";
                case "double":
                    return double.Parse(typed.InnerText.Trim(), CultureInfo.InvariantCulture);
                case "dateTime.iso8601":
                    return DateTime.ParseExact(typed.InnerText.Trim(), "yyyyMMdd'T'HH':'mm':'ss", CultureInfo.InvariantCulture);
                case "base64":
                    return System.Convert.FromBase64String(typed.InnerText.Trim());
                case "struct":
                    var xmlRpcStruct = new XmlRpcStruct();
                    foreach (XmlNode member in typed.SelectNodes("member"))
                    {
                        xmlRpcStruct[member.SelectSingleNode("name").InnerText] = ReadValue(member.SelectSingleNode("value"));
                    }
                    return xmlRpcStruct;
                case "array":
                    var items = new List<object>();
                    foreach (XmlNode item in typed.SelectNodes("data/value"))
                    {
                        items.Add(ReadValue(item));
                    }
                    return items.ToArray();
                default:
                    return typed.InnerText;
            }
        }

        /// <summary>
        /// Turns an array of the reply into the array type the method returns.
        /// </summary>
        private static object Convert(object value, Type type)
        {
            var items = value as object[];
            if (items == null || !type.IsArray || type == typeof(object[]))
            {
                // Only arrays are converted. A struct reply stays an XmlRpcStruct, and a method
                // declared to return a struct or class type fails with InvalidCastException when
                // the proxy returns. The library instead maps the struct's members onto the
                // declared type.
                return value;
            }

            Array array = Array.CreateInstance(type.GetElementType(), items.Length);
            Array.Copy(items, array, items.Length);
            return array;
        }

        private static string Escape(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }
    }
}
