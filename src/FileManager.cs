using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace AwesomeClip {
    class FileManager {
        ///
        /// Uses the binary reader/writer tools to keep data after close.
        ///
        /// This app will turn every data into String before storing to the
        /// file because that's what they meant to be anyway.
        ///

        /// Gets List<String> from your file.
        /// If the file doesn't exist, it'll return an empty one.
        public static Object getHistoryFromFile(String path) {
            // Start from an empty list so that a missing, truncated or rejected file still returns
            // an empty history instead of throwing.
            Object deserialized = new List<Object>();
            if(File.Exists(path)) {
                try {
                    using(FileStream dataFile = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                        BinaryFormatter dataFormatter = new BinaryFormatter();
                        // The binder runs before any object is built, so a file naming another
                        // type fails with a SerializationException and ends up as an empty
                        // history.
                        dataFormatter.Binder = new HistoryBinder();
                        deserialized = dataFormatter.Deserialize(dataFile);
                    }
                } catch(FileNotFoundException) {
                } catch(EndOfStreamException) {
                } catch(System.Runtime.Serialization.SerializationException) { }
                return deserialized;
            }
            return new List<Object>();
        }

        /// Stores the data to the specified path.
        public static void setHistoryToFile(Object objectToStore, String path) {
            // FileMode.Create empties an existing file first. If Serialize throws, the stream is
            // left open and the file may be left partial, which the next read turns into an empty
            // history.
            FileStream dataFile = new FileStream(path, FileMode.Create, FileAccess.Write);
            BinaryFormatter dataFormatter = new BinaryFormatter();
            dataFormatter.Serialize(dataFile, objectToStore);
            dataFile.Close();
        }

        /// Only lets simple values, generic collections of them, this program's own entries and the
        /// Bitmap and MemoryStream values that entries carry out of the history file.
        private sealed class HistoryBinder : SerializationBinder {
            public override Type BindToType(String assemblyName, String typeName) {
                // Passing false returns null for an unknown type instead of throwing, so both
                // cases reach the same rejection below.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if(type == null || !isAllowed(type)) {
                    throw new SerializationException("Unexpected type in history file: " + typeName);
                }
                return type;
            }

            private static bool isAllowed(Type type) {
                // Arrays are judged by their element type, so String[] passes while an array of
                // any type refused here is refused too.
                if(type.IsArray) return isAllowed(type.GetElementType());
                if(type.Assembly == typeof(FileManager).Assembly || type == typeof(Bitmap) || type == typeof(MemoryStream)) return true;
                if(type.Assembly != typeof(Object).Assembly) return false;
                if(type.IsPrimitive || type == typeof(String) || type == typeof(Object)) return true;
                // Only generic types from System.Collections.Generic in the core library pass, and
                // only when every type argument passes too, as with Dictionary<String, List<int>>.
                if(!type.IsGenericType || type.Namespace != "System.Collections.Generic") return false;
                foreach(Type argument in type.GetGenericArguments()) {
                    if(!isAllowed(argument)) return false;
                }
                return true;
            }
        }
    }
}
