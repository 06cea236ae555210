/*
 * Serializes an object to JSON, skipping reference cycles rather than throwing.
 */
using Newtonsoft.Json;

namespace TALVARIO.Util;

public static class JsonExtensions
{
    public static string ToJsonString(this object obj) =>
        JsonConvert.SerializeObject(obj, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
}
