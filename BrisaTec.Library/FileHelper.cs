/*
 * Static file and folder helpers for an Android app: copying assets and files, moving, deleting,
 * zipping a folder through the .NET or the Java zip API, unzipping with SharpZipLib, and choosing
 * a save folder kept in shared preferences. Many string-returning methods give null when their
 * precondition is not met, "OK" on success and the exception message on failure, so callers test
 * the text instead of catching. Compress and the one-argument DeCompress mirror each other: one
 * replaces a folder with a zip file at the same path, the other turns that file back into a
 * folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;

using ICSharpCode.SharpZipLib.Zip;

namespace BrisaTec.Library {
    public class FileHelper {
        /// <summary>
        /// Creates the target's folder if needed and streams the asset in 1 KB chunks;
        /// FileMode.Create truncates an existing target, and exceptions reach the caller.
        /// </summary>
        public static void Copy_AssetsFile(Activity objActivity, string assetsName, string targetFile) {
            string strFolder = Path.GetDirectoryName( targetFile );
            if( !Directory.Exists( strFolder ) ) {
                Directory.CreateDirectory( strFolder );
            }
            using Stream inStream = objActivity.Assets.Open( assetsName );
            using FileStream outStream = new FileStream( targetFile, FileMode.Create );
            byte[] bytes = new byte[ 1024 ];
            int iLength = 0;
            while( ( iLength = inStream.Read( bytes, 0, bytes.Length ) ) > 0 ) {
                outStream.Write( bytes, 0, iLength );
            }
            outStream.Flush();
            outStream.Close();
            inStream.Close();
        }

        /// <summary>
        /// Does nothing when the source is missing; an existing destination is deleted first
        /// because File.Move without an overwrite flag throws when the destination exists.
        /// </summary>
        public static void Move_File( string sourceFile, string destFile ) {
            if( File.Exists( sourceFile ) ) {
                string destFolder = Path.GetDirectoryName( destFile );
                if( !Directory.Exists( destFolder ) )
                    Directory.CreateDirectory( destFolder );
                if( File.Exists( destFile ) )
                    File.Delete( destFile );
                File.Move( sourceFile, destFile );
            }
        }

        /// <summary>
        /// Returns null when the source is missing; otherwise removes any old target, creates its
        /// folder and copies in 1 KB chunks, returning "OK" or the error text.
        /// </summary>
        public static string Copy_File( string sourceFile, string targetFile ) {
            if( !File.Exists( sourceFile ) )
                return null;
            try {
                if( File.Exists( targetFile ) )
                    File.Delete( targetFile );
                string strFolder = Path.GetDirectoryName( targetFile );
                if( !Directory.Exists( strFolder ) )
                    Directory.CreateDirectory( strFolder );
                using( BinaryReader reader = new BinaryReader( new FileStream( sourceFile, FileMode.Open ) ) ) {
                    using( BinaryWriter writer = new BinaryWriter( new FileStream( targetFile, FileMode.Create ) ) ) {
                        byte[] bytes = new byte[ 1024 ];
                        int iLength = 0;
                        while( ( iLength = reader.Read( bytes , 0 , bytes.Length ) ) > 0 ) {
                            writer.Write( bytes , 0 , iLength );
                        }
                    }
                }
                return "OK";
            } catch( Exception e ) {
                return e.Message;
            }
        }

        public static string Directory_Delete( string folderPath ) {
            if( !Directory.Exists( folderPath ) )
                return null;
            try {
                Directory.Delete( folderPath, true );
                return "OK";
            } catch( Exception ex ) {
                return ex.Message;
            }
        }

        /// <summary>
        /// Null here means the folder already existed, not a failure.
        /// </summary>
        public static string Directory_Create( string folderPath ) {
            if( Directory.Exists( folderPath ) )
                return null;
            try {
                Directory.CreateDirectory( folderPath );
                return "OK";
            } catch( Exception ex ) {
                return ex.Message;
            }
        }

        public static string Delete_File( string filePath ) {
            if( !File.Exists( filePath ) )
                return null;
            try {
                File.Delete( filePath );
                return "OK";
            } catch( Exception ex ) {
                return ex.Message;
            }
        }

        public static string DotNetCompress( string sourceFolder, string targetFile ) {
            if( !Directory.Exists( sourceFolder ) )
                return null;

            // This delete runs before the try, so an exception from it reaches the caller rather
            // than being returned; CreateFromDirectory itself throws if the target file exists.
            if( File.Exists( targetFile ) )
                File.Delete( targetFile );

            try {
                System.IO.Compression.ZipFile.CreateFromDirectory( sourceFolder, targetFile );
                return "OK";
            } catch( Exception ex ) {
                return ex.Message;
            }
        }

        /// <summary>
        /// Walks every file under sourceFolder, subfolders included, and writes each as an entry
        /// through Java's ZipOutputStream; empty folders get no entry.
        /// </summary>
        public static string JavaCompress( string sourceFolder, string targetFile ) {
            if( !Directory.Exists( sourceFolder ) )
                return null;

            if( File.Exists( targetFile ) )
                File.Delete( targetFile );

            try {
                string[] nameArr = Directory.GetFiles( sourceFolder, "*.*", SearchOption.AllDirectories );

                using FileStream outFileStream = new FileStream( targetFile, System.IO.FileMode.OpenOrCreate );
                using Java.Util.Zip.ZipOutputStream outZipStream = new Java.Util.Zip.ZipOutputStream( outFileStream );
                foreach( string item in nameArr ) {
                    using Java.IO.FileInputStream fileIn = new Java.IO.FileInputStream( item );

                    // Entry names are relative to sourceFolder, skipping the separator after it:
                    // sourceFolder "/a/pics" and file "/a/pics/sub/x.png" give "sub/x.png", so
                    // sourceFolder must not end with a separator.
                    Java.Util.Zip.ZipEntry entry = new Java.Util.Zip.ZipEntry( item.Substring( sourceFolder.Length + 1 ) );
                    outZipStream.PutNextEntry( entry );
                    byte[] buffer = new byte[ 1024 ];
                    int rc = 0;
                    // Java's read returns -1 at end of stream, hence the test for >= 0.
                    while( ( rc = fileIn.Read( buffer ) ) >= 0 ) {
                        outZipStream.Write( buffer , 0 , rc );
                    }
                    fileIn.Close();
                }
                // PutNextEntry closes the previous entry itself, so only the last one needs an
                // explicit CloseEntry.
                outZipStream.CloseEntry();
                outZipStream.Close();
                outFileStream.Close();

                return "OK";
            } catch( Exception ex ) {
                return ex.Message;
            }
        }

        /// <summary>
        /// Zips the folder to a sibling ".zip" file, using the Java path when compressType is
        /// "Java" and .NET for anything else, null included.
        /// </summary>
        public static string Compress( string sourceFolder, string compressType ) {
            if( !Directory.Exists( sourceFolder ) )
                return null;

            string targetFile = sourceFolder + ".zip";
            if( File.Exists( targetFile ) )
                File.Delete( targetFile );

            string reMsg = string.Empty;
            if( compressType == "Java" )
                reMsg = JavaCompress( sourceFolder, targetFile );
            else
                reMsg = DotNetCompress( sourceFolder, targetFile );

            // The folder is deleted first because a file cannot take its path while it exists;
            // "/x/pics" then becomes a zip file named "/x/pics". On failure the folder is kept.
            if( reMsg == "OK" ) {
                Directory_Delete( sourceFolder );
                Move_File( targetFile, sourceFolder );
            }

            return reMsg;
        }

        /// <summary>
        /// The trailing separator on basePath makes the prefix test below match whole folder names,
        /// so a target "/d/out" does not accept "/d/output/x".
        /// </summary>
        public static string DeCompress( string sourceFile, string targetFolder ) {
            try {
                if( !Directory.Exists( targetFolder ) )
                    Directory.CreateDirectory( targetFolder );
                string basePath = Path.GetFullPath( targetFolder );
                if( !basePath.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
                    basePath = basePath + Path.DirectorySeparatorChar;
                using ZipInputStream input = new ZipInputStream( File.OpenRead( sourceFile ) );
                ZipEntry theEntry;
                while( ( theEntry = input.GetNextEntry() ) != null ) {
                    string entryPath = Path.GetFullPath( targetFolder + "/" + theEntry.Name );
                    // Entries whose resolved path leaves the target are skipped: with target
                    // "/d/out", an entry named "../x" resolves to "/d/x" and is not written.
                    if( !entryPath.StartsWith( basePath, StringComparison.Ordinal ) )
                        continue;
                    string directoryName = Path.GetDirectoryName( theEntry.Name );
                    string fileName = Path.GetFileName( theEntry.Name );
                    // Folder entries such as "sub/" have an empty file name, so they only create
                    // the folder.
                    if( directoryName != String.Empty ) {
                        Directory.CreateDirectory( targetFolder + "/" + directoryName );
                    }
                    if( fileName != String.Empty ) {
                        using FileStream streamWriter = File.Create( entryPath );
                        int size = 1024;
                        byte[] data = new byte[ 1024 ];
                        while( true ) {
                            // ZipInputStream.Read reads only the current entry and returns 0 at
                            // its end, which ends this loop before the next GetNextEntry.
                            size = input.Read( data , 0 , data.Length );
                            if( size > 0 )
                                streamWriter.Write( data , 0 , size );
                            else
                                break;
                        }
                        streamWriter.Close();
                    }
                }
                input.Close();

                return "OK";
            } catch( Exception ex ) {
                return ex.Message;
            }
        }

        /// <summary>
        /// The file is renamed to ".zip" and extracted into a folder at the original path; the zip
        /// is deleted only on success, so a failed run leaves the data under the ".zip" name.
        /// </summary>
        public static string DeCompress( string filePath ) {
            if( !File.Exists( filePath ) )
                return null;

            string zipName = filePath + ".zip";
            File.Move( filePath, zipName );
            string reMsg = DeCompress( zipName, filePath + "/" );
            if( reMsg == "OK" )
                File.Delete( zipName );

            return reMsg;
        }

        /// <summary>
        /// Replaces destFolder with a recursive copy of sourceFolder; Copy_File's status text is
        /// discarded, other exceptions are rethrown.
        /// </summary>
        public static void Copy_Folder( string sourceFolder, string destFolder ) {
            try {
                // The trailing separator lets child names be appended directly; an empty
                // destFolder throws here at index -1.
                if( destFolder[ destFolder.Length - 1 ] != Path.DirectorySeparatorChar )
                    destFolder = destFolder + Path.DirectorySeparatorChar;

                if( Directory.Exists( destFolder ) )
                    Directory.Delete( destFolder , true );

                System.Threading.Thread.Sleep( 1000 );

                Directory.CreateDirectory( destFolder );
                string[] fileEntrys = Directory.GetFileSystemEntries( sourceFolder );
                foreach( string file in fileEntrys ) {
                    if( Directory.Exists( file ) )
                        Copy_Folder( file , destFolder + Path.GetFileName( file ) );
                    else
                        Copy_File( file , destFolder + Path.GetFileName( file ) );
                }
            } catch( Exception ) {
                throw;
            }
        }

        /// <summary>
        /// Returns the folder stored under "savePath" in the "Setting" preferences; if unset or
        /// gone, falls back to external storage's Download folder, or the storage root without one,
        /// and stores that choice.
        /// </summary>
        public static string GetSavePath( Activity myActivity ) {
            string savePath = string.Empty;
            using( ISharedPreferences settings = myActivity.GetSharedPreferences( "Setting" , FileCreationMode.Private ) ) {
                foreach( var item in ( from c in settings.All where c.Key == "savePath" select c ) ) {
                    savePath = item.Value.ToString();
                    break;
                }
            }

            if( string.IsNullOrEmpty( savePath ) || !Directory.Exists( savePath ) ) {
                string exPath = Android.OS.Environment.ExternalStorageDirectory.Path;
                savePath = exPath + "/Download";
                if( !Directory.Exists( savePath ) )
                    savePath = exPath;

                using( ISharedPreferences settings = myActivity.GetSharedPreferences( "Setting" , FileCreationMode.Private ) ) {
                    ISharedPreferencesEditor editor = settings.Edit();
                    // Clear removes every other key in the "Setting" file, leaving savePath as its
                    // only entry.
                    editor.Clear();
                    editor.PutString( "savePath" , savePath );
                    editor.Commit();
                }
            }

            return savePath;
        }
    }
}
