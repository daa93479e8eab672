// Stand-in for XFramework.Core.Services and XFramework.Core.IO.Http: the platform service
// contracts the app's core resolves, and JSON request content.
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace XFramework.Core.Services
{
    /// <summary>A key-value store; Put is kept from Prepare until Commit writes it.</summary>
    public interface IRegistry
    {
        T Read<T>(string key, T defaultValue);

        void Prepare();

        void Put<T>(string key, T value);

        void Commit();

        void Clear();
    }

    public interface IRegistryProvider
    {
        IRegistry GetRegistry(string name);
    }

    public interface IFileIO
    {
        bool Exists(string path);

        void CreateDirectory(string path);

        void Delete(string path);

        Task WriteAllAsync(Stream stream, string path);
    }

    public interface ILogger
    {
    }
}

namespace XFramework.Core.IO.Http
{
    public class JsonContent<T> : StringContent
    {
        public JsonContent(T value) : base(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json")
        {
        }
    }
}
