using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;

namespace VelriRia {

    /// <summary>
    /// Compresses a file to a sibling ".gz" file and back; each method returns the path it wrote.
    /// </summary>
    class GZipHelper {

        public static string Zip(string fileName) {
            byte[] bytes;

            using (FileStream f = new FileStream(fileName, FileMode.Open)) {
                // The whole file is held in memory before compressing.
                bytes = new byte[f.Length];
                f.Read(bytes, 0, (int)f.Length);
            }

            // FileMode.Create overwrites an existing ".gz" file; the source file stays in place.
            using (FileStream goingTo = new FileStream(fileName + ".gz", FileMode.Create)) {
                // leaveOpen is false, so disposing gz also closes goingTo; gz is disposed first so
                // its final block is written.
                using (GZipStream gz = new GZipStream(goingTo, CompressionMode.Compress, false)) {
                    gz.Write(bytes, 0, bytes.Length);
                }
            }

            return fileName + ".gz";
        }

        public static string UnZip(string fileName) {

            List<byte> bytes = new List<byte>();

            // return the filename minus .gz
            using (FileStream fromStream = new FileStream(fileName, FileMode.Open)) {
                using (GZipStream gunzipStream = new GZipStream(fromStream, CompressionMode.Decompress, false)) {
                    // flag to stop reading
                    int read = 1;

                    // reading it all into a list<byte> which will come in handy if the
                    // file exceeds the 2 GB length limit
                    while (read > 0) {
                        byte[] chunk = new byte[2048];

                        // read 2K at a time
                        read = gunzipStream.Read(chunk, 0, chunk.Length);

                        // because the read method can return before it reads all 2K,
                        // only the bytes actually read are kept
                        for (int i = 0; i < read; i++) {
                            bytes.Add(chunk[i]);
                        }
                    }
                }
            }

            // Convert the list<byte> to a regular short byte[]
            byte[] shortenedbytes = bytes.ToArray();

            // And write the file.
            using (FileStream toStream = new FileStream(fileName.Replace(".gz", ""), FileMode.Create)) {
                toStream.Write(shortenedbytes, 0, shortenedbytes.Length);
            }

            return fileName.Replace(".gz", "");
        }
    }



}
