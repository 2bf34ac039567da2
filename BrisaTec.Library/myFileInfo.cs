/*
 * Holds a display name, file path and tag for an image or app entry, and builds sorted lists of
 * them from an XML catalogue, a folder of PNGs or the installed non-system apps. The XML readers
 * walk the child nodes of Data/<type>, skip nodes without attributes such as text and comments,
 * and turn an attribute into a PNG file name under filePath. Each list is sorted with CompareTo, a
 * natural order that compares digit runs by value, so "img2" comes before "img10".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Xml;
using Android.Content;

namespace BrisaTec.Library {
    public class myFileInfo : IComparable<myFileInfo> {
        public string Name { get; set; }
        public string Path { get; set; }
        public string Tag { get; set; }

        /// <summary>
        /// Returns filePath/&lt;StatusOff&gt;.png for the node whose StatusOn equals statusOn; if
        /// several match the last wins, and none gives an empty string. An element without a
        /// StatusOn attribute throws when its Value is read.
        /// </summary>
        public static string getStatusOff( Context context, string xmlPath, string filePath, string dataType, string statusOn ) {
            string path = string.Empty;
            using Stream xmlStream = context.Assets.Open( xmlPath );
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, Load does not fetch external resources the XML refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load( xmlStream );
            foreach( XmlNode xn in xmlDoc.SelectSingleNode( "Data/" + dataType ) ) {
                if( xn.Attributes != null && statusOn == xn.Attributes[ "StatusOn" ].Value ) {
                    path = filePath + "/" + xn.Attributes[ "StatusOff" ].Value + ".png";
                }
            }
            xmlStream.Close();

            return path;
        }

        /// <summary>
        /// A status of "StatusOn" takes the StatusOn attribute for Tag and file name; any other
        /// value takes StatusOff.
        /// </summary>
        public static List<myFileInfo> getInfo( Context context, string xmlPath, string filePath, string dataType, string status ) {
            List<myFileInfo> listData = new List<myFileInfo>();

            using Stream xmlStream = context.Assets.Open( xmlPath );
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load( xmlStream );
            foreach( XmlNode xn in xmlDoc.SelectSingleNode( "Data/" + dataType ) ) {
                if( xn.Attributes != null ) {
                    myFileInfo item = new myFileInfo();
                    item.Name = xn.Attributes[ "Name" ].Value;
                    if( status == "StatusOn" ) {
                        item.Tag = xn.Attributes[ "StatusOn" ].Value;
                        item.Path = filePath + "/" + xn.Attributes[ "StatusOn" ].Value + ".png";
                    } else {
                        item.Tag = xn.Attributes[ "StatusOff" ].Value;
                        item.Path = filePath + "/" + xn.Attributes[ "StatusOff" ].Value + ".png";
                    }
                    listData.Add( item );
                }
            }
            xmlStream.Close();

            if( listData != null && listData.Count > 0 )
                listData.Sort();

            return listData;
        }

        /// <summary>
        /// The ID attribute is both the Tag and the PNG file name, e.g. ID "12" gives
        /// filePath/12.png.
        /// </summary>
        public static List<myFileInfo> getInfo( Context context, string xmlPath, string filePath, string fileType ) {
            List<myFileInfo> listData = new List<myFileInfo>();

            using Stream xmlStream = context.Assets.Open( xmlPath );
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load( xmlStream );
            foreach( XmlNode xn in xmlDoc.SelectSingleNode( "Data/" + fileType ) ) {
                if( xn.Attributes != null ) {
                    myFileInfo item = new myFileInfo();
                    item.Name = xn.Attributes[ "Name" ].Value;
                    item.Tag = xn.Attributes[ "ID" ].Value;
                    item.Path = filePath + "/" + xn.Attributes[ "ID" ].Value + ".png";
                    listData.Add( item );
                }
            }
            xmlStream.Close();

            if( listData != null && listData.Count > 0 )
                listData.Sort();

            return listData;
        }

        /// <summary>
        /// Reads the XML from the file system rather than app assets, and returns null instead of
        /// an empty list when that file is missing.
        /// </summary>
        public static List<myFileInfo> getInfo( string xmlPath, string filePath, string fileType ) {
            if( !File.Exists( xmlPath ) )
                return null;

            List<myFileInfo> listData = new List<myFileInfo>();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load( xmlPath );
            foreach( XmlNode xn in xmlDoc.SelectSingleNode( "Data/" + fileType ) ) {
                if( xn.Attributes != null ) {
                    myFileInfo item = new myFileInfo();
                    item.Name = xn.Attributes[ "Name" ].Value;
                    item.Tag = xn.Attributes[ "ID" ].Value;
                    item.Path = filePath + "/" + xn.Attributes[ "ID" ].Value + ".png";
                    listData.Add( item );
                }
            }

            if( listData != null && listData.Count > 0 )
                listData.Sort();

            return listData;
        }

        /// <summary>
        /// Lists only *.png files directly in filePath, not subfolders; Name is the file name
        /// without extension, Tag and Path the full path.
        /// </summary>
        public static List<myFileInfo> getInfo( string filePath ) {
            List<myFileInfo> listData = new List<myFileInfo>();

            string[] filelist = Directory.GetFiles( filePath, "*.png" );
            foreach( string file in filelist ) {
                myFileInfo item = new myFileInfo();
                item.Name = System.IO.Path.GetFileNameWithoutExtension( file );
                item.Tag = file;
                item.Path = file;
                listData.Add( item );
            }

            if( listData != null && listData.Count > 0 )
                listData.Sort();

            return listData;
        }

        /// <summary>
        /// Lists installed packages, keeping those without the system flag; Name is the app label,
        /// Tag the package name, and Path an icon file named after the package. The label is loaded
        /// for every package, system ones included.
        /// </summary>
        public static List<myFileInfo> getInfo( Context context, string filePath ) {
            List<myFileInfo> listData = new List<myFileInfo>();

            string packageName = string.Empty;
            string appName = string.Empty;

            IList<Android.Content.PM.PackageInfo> packages = context.PackageManager.GetInstalledPackages( 0 );
            foreach( Android.Content.PM.PackageInfo p in packages ) {
                myFileInfo item = new myFileInfo();
                packageName = p.PackageName;
                appName = p.ApplicationInfo.LoadLabel( context.PackageManager ).ToString();
                if( ( p.ApplicationInfo.Flags & Android.Content.PM.ApplicationInfoFlags.System ) == 0 ) {
                    item.Tag = packageName;
                    item.Name = appName;
                    item.Path = filePath + "/" + packageName + ".png";
                    listData.Add( item );
                }
            }

            if( listData != null && listData.Count > 0 )
                listData.Sort();

            return listData;
        }

        /// <summary>
        /// Natural comparison by Name: a null other sorts first; characters are compared by UTF-16
        /// code, so it is case-sensitive and "B" precedes "a", while runs of digits are read whole
        /// and compared as BigInteger, so any length works and "a10" follows "a9".
        /// </summary>
        public int CompareTo( myFileInfo obj ) {
            if( obj == null )
                return 1;
            string otherName = obj.Name;

            if( Name == otherName)
                return 0;

            char[] arr1 = Name.ToCharArray();
            char[] arr2 = otherName.ToCharArray();
            int i = 0, j = 0;
            while( i < arr1.Length && j < arr2.Length ) {
                if( Char.IsDigit( arr1[ i ] ) && Char.IsDigit( arr2[ j ] ) ) {
                    string s1 = "", s2 = "";
                    while( i < arr1.Length && Char.IsDigit( arr1[ i ] ) ) {
                        s1 += arr1[ i ];
                        i++;
                    }
                    while( j < arr2.Length && Char.IsDigit( arr2[ j ] ) ) {
                        s2 += arr2[ j ];
                        j++;
                    }
                    // A tie on numeric value, as with "01" and "1", continues the scan after both
                    // runs.
                    if( BigInteger.Parse( s1 ) > BigInteger.Parse( s2 ) ) {
                        return 1;
                    }
                    if( BigInteger.Parse( s1 ) < BigInteger.Parse( s2 ) ) {
                        return -1;
                    }
                } else {
                    if( arr1[ i ] > arr2[ j ] )
                        return 1;
                    if( arr1[ i ] < arr2[ j ] )
                        return -1;
                    i++;
                    j++;
                }
            }
            // Once either name runs out, the longer full name is greater: "a1" comes before "a1b".
            // Names that tie on every compared part but differ in leading zeros land here too, so
            // "x01" follows "x1".
            if( arr1.Length == arr2.Length )
                return 0;
            if( arr1.Length > arr2.Length )
                return 1;
            return -1;
        }
    }
}
