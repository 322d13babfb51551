/*
 * Saves objects to files or strings and reads them back. BinaryFormatter and SoapFormatter write
 * whole object graphs to files, and XmlSerializer turns objects and DataTables into XML text. The
 * file methods lock on the interned path and create the target folder when needed; writes rethrow
 * on failure, while reads return default(T) for a missing or unreadable file. File reads go
 * through TypeBinder, which refuses any type outside what T is built from.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters.Soap;
using ICSharpCode.Core;

namespace Zenrolor.Basic
{
    public class SerializeHandler
    {
        /// <summary>
        /// 序列化对象成可传输的数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">被序列化的对象</param>
        /// <param name="fileName">序列化文件路径</param>
        public static void Serialize<T>(T obj, string fileName)
        {            
            // string.Intern maps equal path strings to one object, so calls with the same text
            // share a lock; different spellings of one file, such as a relative and a full path,
            // do not.
            lock (string.Intern(fileName))
            {
                try
                {

                    string directory = Path.GetDirectoryName(fileName);
                    // GetDirectoryName gives an empty string for a bare file name, which means the
                    // current directory, so no folder is needed.
                    if (directory != "" && !Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    BinaryFormatter bf = new BinaryFormatter();
                    // FileMode.Create truncates an existing file, so a failure part-way leaves it
                    // partly written; the error is logged and rethrown.
                    using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    {
                        bf.Serialize(fs, obj);
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex.Message);
                    LoggingService.Error(ex.StackTrace);
                    throw;
                }
            }
        }

        public static T Deserialize<T>(string fileName)
        {
            lock (string.Intern(fileName))
            {
                try
                {
                    if (!File.Exists(fileName))
                    {
                        LoggingService.Debug(string.Format("序列化文件{0}不存在!", fileName));
                        // A missing file returns default(T), which is null for a reference type,
                        // just as a failed read does, so callers cannot tell the two apart by the
                        // result.
                        return default(T);
                    }
                    BinaryFormatter bf = new BinaryFormatter();
                    // The binder checks each type named in the stream before it is built; a
                    // refused type raises SerializationException, which the catch turns into
                    // default(T).
                    bf.Binder = new TypeBinder(typeof(T));
                    using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        return (T)bf.Deserialize(fs);
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex.Message);
                    LoggingService.Error(ex.StackTrace);
                    return default(T);
                }
            }
        }

        /// <summary>
        /// 序列化对象成可传输的数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">被序列化的对象</param>
        /// <param name="fileName">序列化文件路径</param>
        public static void SerializeXml<T>(T obj, string fileName)
        {            
            lock (string.Intern(fileName))
            {
                try
                {
                    string directory = Path.GetDirectoryName(fileName);
                    if (directory != "" && !Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    // SoapFormatter writes the object graph as a SOAP envelope, a different format
                    // from the XmlSerializer text below, so only DeserializeXml reads it back.
                    SoapFormatter sf = new SoapFormatter();
                    using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    {
                        sf.Serialize(fs, obj);
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex.Message);
                    LoggingService.Error(ex.StackTrace);
                    throw;
                }
            }
            
        }

        public static T DeserializeXml<T>(string fileName)
        {
            lock (string.Intern(fileName))
            {
                try
                {
                    if (!File.Exists(fileName))
                    {
                        LoggingService.Debug(string.Format("序列化文件{0}不存在!", fileName));
                        return default(T);
                    }
                    SoapFormatter sf = new SoapFormatter();
                    sf.Binder = new TypeBinder(typeof(T));
                    using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        return (T)sf.Deserialize(fs);
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex.Message);
                    LoggingService.Error(ex.StackTrace);
                    return default(T);
                }
            }
            
        }


        public static string SerializeDataTable(DataTable dt)
        {
            StringWriter sw = new StringWriter();
           

            XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(DataTable)); //将对象序列化输出到文件流

            xmlSerializer.Serialize(sw, dt); //将对象序列化为xml

            return sw.ToString();
           

        }

        /// <summary>
        /// 序列化对象成可传输的数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static String SerializeObject<T>(T obj)
        {
            // A null object gives an empty string, which DeserializeObject maps back to
            // default(T).
            if (obj != null)
            {
                StringWriter sw = new StringWriter();

                // XmlSerializer writes only public read/write properties and fields, and T needs a
                // public parameterless constructor, so private state is not kept.
                XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T)); //将对象序列化输出到文件流

                xmlSerializer.Serialize(sw, obj); //将对象序列化为xml

                return sw.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        public static T DeserializeObject<T>(string xmlString)
        {
            if (!string.IsNullOrEmpty(xmlString))
            {
                StringReader sr = new StringReader(xmlString);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

                // Text that does not match T's XML shape throws InvalidOperationException, and it
                // is not caught here.
                return (T)xmlSerializer.Deserialize(sr);
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Lets a binary or SOAP file build only the types that a T is made of: the types of this
        /// library and of the application assemblies that T names, simple values, enums, and arrays
        /// and generic collections of these. Any other type in the file stops the read.
        /// </summary>
        private class TypeBinder : SerializationBinder
        {
            /// <summary>
            /// Seeded with this library's assembly, so its own types are readable whatever T is.
            /// </summary>
            private readonly List<Assembly> assemblies = new List<Assembly> { typeof(SerializeHandler).Assembly };

            public TypeBinder(Type type)
            {
                AddAssemblies(type);
            }

            private void AddAssemblies(Type type)
            {
                // Core-library and GAC assemblies are not added as a whole, so their types pass
                // only the narrow checks in IsAllowed. For T = List<Foo[]> with Foo in an
                // application assembly, List is skipped, and the recursion reaches Foo through the
                // generic argument and the array element, so Foo's assembly is added.
                if (type.Assembly != typeof(object).Assembly && !type.Assembly.GlobalAssemblyCache)
                {
                    assemblies.Add(type.Assembly);
                }
                if (type.HasElementType)
                {
                    AddAssemblies(type.GetElementType());
                }
                foreach (Type argument in type.GetGenericArguments())
                {
                    AddAssemblies(argument);
                }
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                // The type is resolved from the names written in the stream; a name that cannot be
                // found gives null and is refused like a disallowed one.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException(string.Format("序列化文件中的类型{0}不允许读取!", typeName));
                }
                return type;
            }

            private bool IsAllowed(Type type)
            {
                if (type.HasElementType)
                {
                    return IsAllowed(type.GetElementType());
                }
                // Every generic argument must pass as well, so Dictionary<string, int> is allowed,
                // but a list of a framework type outside the listed kinds is refused.
                if (!Array.TrueForAll(type.GetGenericArguments(), IsAllowed))
                {
                    return false;
                }
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                    || (type.IsGenericType && type.Namespace == "System.Collections.Generic") || assemblies.Contains(type.Assembly);
            }
        }
    }
}
