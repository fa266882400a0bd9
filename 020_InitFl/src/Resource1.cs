/*
 * Reads an executable embedded in this assembly as a manifest resource and returns it as a byte
 * array. Each property read calls GetResource again, which copies the whole resource stream
 * through a new MemoryStream.
 */
using System.IO;

namespace InitFl
{
    /// <summary>
    /// 内嵌的服务程序文件（见 InitFl.csproj）
    /// </summary>
    internal class Resource1
    {
        internal static byte[] TellafenUpdateSrv
        {
            get { return GetResource("InitFl.TellafenUpdateSrv.exe"); }
        }

        internal static byte[] UpdateAssistantSrv
        {
            get { return GetResource("InitFl.UpdateAssistantSrv.exe"); }
        }

        static byte[] GetResource(string name)
        {
            // The name must match the manifest resource name exactly, including the InitFl.
            // prefix.
            using (Stream stream = typeof(Resource1).Assembly.GetManifestResourceStream(name))
            using (MemoryStream mem = new MemoryStream())
            {
                stream.CopyTo(mem);
                return mem.ToArray();
            }
        }
    }
}
