/*
 * Static helpers for SDK unit tests that forward to NetStandard.Utils.Helper, converting between
 * this assembly's data types and the NetStandard ones where the signatures differ. XML reading and
 * writing, path, backup, copy, process and OS helpers pass their arguments straight through. The
 * file property helpers unwrap an UpdateFilePropObject to its InternalImpl and map the returned
 * items back with TypeConversionFactory. SerializableKeyValuePair is the local key-value type used
 * by test data and is copied into the NetStandard pair before dictionary building.
 */
using JALVIREX.SDK.UnitTest.DataType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace JALVIREX.SDK.UnitTest.Utils
{
    public static class Helper
    {
        public static T ReadXml<T>(string path)
               where T : class, ISerializable
        {
            return NetStandard.Utils.Helper.ReadXml<T>(path);
        }

        /// <summary>
        /// Returns the inner helper's success flag and object unchanged, under the same class and
        /// ISerializable constraint as ReadXml.
        /// </summary>
        public static bool TryReadXml<T>(string path, out T outputObj)
                 where T : class, ISerializable
        {
            return NetStandard.Utils.Helper.TryReadXml(path, out outputObj);
        }

        /// <summary>
        /// Copies each pair into a NetStandard pair, keeping order, then lets the NetStandard
        /// helper build the dictionary; a null list throws at the foreach.
        /// </summary>
        public static Dictionary<string, string> ConvertKVPairToDict(this List<SerializableKeyValuePair<string, string>> list)
        {
            var netStandardList = new List<NetStandard.Utils.SerializableKeyValuePair<string, string>>(); 
            foreach(var item in list)
            {
                netStandardList.Add(new NetStandard.Utils.SerializableKeyValuePair<string, string>(item.Key, item.Value));
            }
            return NetStandard.Utils.Helper.ConvertKVPairToDict(netStandardList);
        }

        public static void WriteToXml<T>(this T ObjectToXml, string fileName)
                where T : class, ISerializable
        {
            NetStandard.Utils.Helper.WriteToXml(ObjectToXml, fileName);
        }

        /// <summary>
        /// convertToAbsolutePath defaults to true and is forwarded unchanged.
        /// </summary>
        public static string GetAbsolutePath(string rootDirectory, string path, bool convertToAbsolutePath = true)
        {
            return NetStandard.Utils.Helper.GetAbsolutePath(rootDirectory, path, convertToAbsolutePath);
        }

        public static string GetRelativePath(string mainDir, string fullFilePath)
        {
            return NetStandard.Utils.Helper.GetRelativePath(mainDir, fullFilePath);
        }

        public static string BackupFile(string path)
        {
            return NetStandard.Utils.Helper.BackupFile(path);
        }

        public static string BackupFileAsAdmin(string path)
        {
            return NetStandard.Utils.Helper.BackupFileAsAdmin(path);
        }


        public static void CopyFile(string source, string destination)
        {
            NetStandard.Utils.Helper.CopyFile(source, destination);
        }

        public static void CopyFileAsAdmin(string source, string destination)
        {            
            NetStandard.Utils.Helper.CopyFileAsAdmin(source, destination);
        }

        public static string BackupFolder(string directory)
        {
            return NetStandard.Utils.Helper.BackupFolder(directory);
        }

        public static void WaitProcessToDispose(string processName)
        {
            NetStandard.Utils.Helper.WaitProcessToDispose(processName);
        }

        public static void DisposeProcess(string processName)
        {
            NetStandard.Utils.Helper.DisposeProcess(processName);
        }

        public static string GetOSFriendlyName()
        {
            return NetStandard.Utils.Helper.GetOSFriendlyName(); 
        }

        #region File property helpers

        public static IEnumerable<FilePropertyIn> GetStringTypeProps(UpdateFilePropObject source)
        {
            // The result is lazy: TypeConversionFactory.FromNetStandard runs as the sequence is
            // enumerated and again on each new enumeration, so call ToList when the same items are
            // needed more than once.
            return NetStandard.Utils.Helper.GetStringTypeProps(source.InternalImpl).Select(TypeConversionFactory.FromNetStandard);
        }

        public static IEnumerable<FilePropertyIn> GetNumericTypeProps(UpdateFilePropObject source)
        {
            return NetStandard.Utils.Helper.GetNumericTypeProps(source.InternalImpl).Select(TypeConversionFactory.FromNetStandard);
        }

        public static IEnumerable<FilePropertyIn> GetImageTypeProps(UpdateFilePropObject source)
        {
            return NetStandard.Utils.Helper.GetImageTypeProps(source.InternalImpl).Select(TypeConversionFactory.FromNetStandard);
        }

        public static IEnumerable<FilePropertyIn> GetDateTimeTypeProps(UpdateFilePropObject source)
        {
            return NetStandard.Utils.Helper.GetDateTimeTypeProps(source.InternalImpl).Select(TypeConversionFactory.FromNetStandard);
        }

        public static IEnumerable<FilePropertyIn> GetBoolTypeProps(UpdateFilePropObject source)
        {
            return NetStandard.Utils.Helper.GetBoolTypeProps(source.InternalImpl).Select(TypeConversionFactory.FromNetStandard);
        }

        public static IEnumerable<FilePropertyIn> ChangePropertyId(IEnumerable<FilePropertyIn> properties, string propertyId)
        {
            // Converts the inputs to NetStandard form, lets the inner helper set the id, and
            // converts the results back lazily; a null properties argument throws at Select.
            return NetStandard.Utils.Helper.ChangePropertyId(properties.Select(TypeConversionFactory.ToNetStandard), propertyId).Select(TypeConversionFactory.FromNetStandard);
        }
        /// <summary>
        /// Single-item form: one conversion to NetStandard, the id change, and one conversion back.
        /// </summary>
        public static FilePropertyIn ChangePropertyId(FilePropertyIn property, string propertyId)
        {
            return TypeConversionFactory.FromNetStandard(NetStandard.Utils.Helper.ChangePropertyId(TypeConversionFactory.ToNetStandard(property), propertyId));
        }

        public static void CheckDocker(bool shouldBeInDocker)
        {
            NetStandard.Utils.Helper.CheckDocker(shouldBeInDocker);
        }

        #endregion // File property helpers
    }

    
    #region Serializable Key Value Pair
    /// <summary>
    /// Public writable fields let XmlSerializer both write and read Key and Value; as a struct it
    /// is copied on assignment, so changing Key on an element read from a list leaves the list
    /// unchanged.
    /// </summary>
    [Serializable, XmlType("SerializableKeyValuePair")]
    public struct SerializableKeyValuePair<K, V>
    {
        [XmlElement("Key")]
        public K Key;

        [XmlElement("Value")]
        public V Value;

        public SerializableKeyValuePair(K k, V v) { Key = k; Value = v; }
    }
    #endregion

}
