/*
 * Records an exception message in the database through its own short-lived context, saving at
 * once.
 */
using Valrelio.Domain;
using Valrelio.Entity;

namespace TALVARIO.Log;

public static class ExLogger
{
    /// <summary>写一条异常日志</summary>
    public static void Log(string message)
    {
        using var db = new ValrelioDbContext();
        db.Add(new ExceptionLog { Message = message, CreateTime = DateTime.Now });
        db.SaveChanges();
    }
}
