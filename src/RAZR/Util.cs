/*
 * Maps site paths onto the physical web root.
 */
namespace RAZR.Util;

public static class CommonUtils
{
    /// <summary>wwwroot 的物理路径，启动时设置</summary>
    public static string WebRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "wwwroot");

    /// <summary>把站点路径（如 /res/a/b.xlsx）映射到 wwwroot 下的文件，并建好其目录</summary>
    public static string GetMapPath(string path)
    {
        // Leading slashes are trimmed because Path.Combine would otherwise return the rooted path
        // alone, outside WebRoot.
        var full = Path.Combine(WebRoot, path.TrimStart('/', '\\'));
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        return full;
    }
}
