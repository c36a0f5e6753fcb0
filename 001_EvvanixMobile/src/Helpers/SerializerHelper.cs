/*
 * Parses JSON into T on a thread-pool task, keeping the parsing off the caller's thread.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Evvanix.Mobile.Helpers
{
    public static class SerializerHelper
    {
        public static Task<T> Deserialize<T>(string json)
        {
            return Task.Run(() => JsonConvert.DeserializeObject<T>(json));
        }
    }
}
