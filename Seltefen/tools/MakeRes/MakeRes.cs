/*
 * Makes res.a and res.b, the embedded resources DataRepositoryFile reads, from the plain XML of the
 * configuration database, with CriptCom's own substitution table:
 * res.b = CriptMsg(schema bytes), res.a = CriptMsg(gzip(data bytes)).
 * Usage: MakeRes <data.xml> <schema.xsd> <output folder>
 */
using System.IO;
using System.IO.Compression;
using Seltefen.Priv;

namespace Seltefen.Tools
{
    public static class MakeRes
    {
        public static int Main(string[] args)
        {
            CriptCom crypt = new CriptCom(true);
            MemoryStream zipped = new MemoryStream();
            using (GZipStream gz = new GZipStream(zipped, CompressionLevel.Optimal, true))
            {
                byte[] data = File.ReadAllBytes(args[0]);
                gz.Write(data, 0, data.Length);
            }
            Directory.CreateDirectory(args[2]);
            File.WriteAllBytes(Path.Combine(args[2], "res.a"), crypt.CriptMsg(zipped.ToArray()));
            File.WriteAllBytes(Path.Combine(args[2], "res.b"), crypt.CriptMsg(File.ReadAllBytes(args[1])));
            return 0;
        }
    }
}
