using System;
using System.Xml.Serialization;
using System.IO;
using System.Data;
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
            lock (fileName)
            {
                try
                {

                    string directory = Path.GetDirectoryName(fileName);
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                    bf.Serialize(fs, obj);
                    fs.Close();
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex.Message);
                    LoggingService.Error(ex.StackTrace);
                }
            }
        }

        public static T Deserialize<T>(string fileName)
        {
            lock (fileName)
            {
                try
                {
                    if (!File.Exists(fileName))
                    {
                        LoggingService.Debug(string.Format("序列化文件{0}不存在!", fileName));
                        return default(T);
                    }
                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    T obj = (T)bf.Deserialize(fs);
                    fs.Close();
                    return obj;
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
            lock (fileName)
            {
                try
                {
                    string directory = Path.GetDirectoryName(fileName);
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    SoapFormatter bf = new SoapFormatter();
                    FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                    bf.Serialize(fs, obj);
                    fs.Close();
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex.Message);
                    LoggingService.Error(ex.StackTrace);
                }
            }
            
        }

        public static T DeserializeXml<T>(string fileName)
        {
            lock (fileName)
            {
                try
                {
                    if (!File.Exists(fileName))
                    {
                        LoggingService.Debug(string.Format("序列化文件{0}不存在!", fileName));
                        return default(T);
                    }
                    SoapFormatter bf = new SoapFormatter();
                    FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    T obj = (T)bf.Deserialize(fs);
                    fs.Close();
                    return obj;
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
            if (obj != null)
            {
                StringWriter sw = new StringWriter();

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

                T t = (T)xmlSerializer.Deserialize(sr);

                return t;
            }
            else
            {
                return default(T);
            }
        }

    }
}
