using App.Text;
using Toolkit;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http.Headers;
using System.Web;

namespace Transport;

/// <summary>
/// Process-wide tables: every caller shares the same handlers and content-type map.
/// </summary>
public static class CommandRouter
{
    private static readonly Dictionary<string, string> _mimeTypes;
    private static readonly Dictionary<string, CommandHandler> _handlers;
    static CommandRouter()
    {
        // Paths are matched ignoring case, so "/A" and "/a" reach the same handler.
        _handlers = new(StringComparer.OrdinalIgnoreCase);
        // Keys are extensions without the dot, matched ignoring case. The indexer form makes a
        // repeated key overwrite the earlier entry instead of throwing. Several extensions share
        // one content type, and the first value is also the fallback ResolveAlias returns.
        _mimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            [StringTable.GetString420()] = StringTable.GetString421(),
            [StringTable.GetString422()] = StringTable.GetString421(),
            [StringTable.GetString423()] = StringTable.GetString421(),

            [StringTable.GetString424()] = StringTable.GetString425(),
            [StringTable.GetString426()] = StringTable.GetString427(),
            [StringTable.GetString428()] = StringTable.GetString427(),
            [StringTable.GetString429()] = StringTable.GetString430(),
            [StringTable.GetString431()] = StringTable.GetString432(),
            [StringTable.GetString433()] = StringTable.GetString434(),
            [StringTable.GetString435()] = StringTable.GetString436(),
            [StringTable.GetString437()] = StringTable.GetString436(),
            [StringTable.GetString438()] = StringTable.GetString439(),
            [StringTable.GetString440()] = StringTable.GetString441(),
            [StringTable.GetString442()] = StringTable.GetString443(),
            [StringTable.GetString444()] = StringTable.GetString445(),
            [StringTable.GetString446()] = StringTable.GetString447(),
            [StringTable.GetString448()] = StringTable.GetString449(),
            [StringTable.GetString450()] = StringTable.GetString451(),
            [StringTable.GetString452()] = StringTable.GetString453(),
            [StringTable.GetString454()] = StringTable.GetString455(),

            [StringTable.GetString456()] = StringTable.GetString457(),
            [StringTable.GetString458()] = StringTable.GetString459(),

            [StringTable.GetString460()] = StringTable.GetString461(),
            [StringTable.GetString462()] = StringTable.GetString463(),

            [StringTable.GetString464()] = StringTable.GetString465(),
            [StringTable.GetString466()] = StringTable.GetString466(),

            [StringTable.GetString467()] = StringTable.GetString468(),

            [StringTable.GetString469()] = StringTable.GetString470(),
            [StringTable.GetString471()] = StringTable.GetString472(),

            [StringTable.GetString473()] = StringTable.GetString474(),
            [StringTable.GetString475()] = StringTable.GetString476(),
            [StringTable.GetString477()] = StringTable.GetString478(),
            [StringTable.GetString479()] = StringTable.GetString480(),

            [StringTable.GetString481()] = StringTable.GetString482(),

            [StringTable.GetString483()] = StringTable.GetString484(),
            [StringTable.GetString485()] = StringTable.GetString486(),

            [StringTable.GetString487()] = StringTable.GetString488(),
            [StringTable.GetString489()] = StringTable.GetString488(),

            [StringTable.GetString490()] = StringTable.GetString491(),
            [StringTable.GetString492()] = StringTable.GetString493(),

            [StringTable.GetString494()] = StringTable.GetString495(),
            [StringTable.GetString496()] = StringTable.GetString497(),

            [StringTable.GetString498()] = StringTable.GetString499(),
            [StringTable.GetString500()] = StringTable.GetString501(),
            [StringTable.GetString502()] = StringTable.GetString503(),
            [StringTable.GetString504()] = StringTable.GetString505(),

            [StringTable.GetString506()] = StringTable.GetString507(),
            [StringTable.GetString508()] = StringTable.GetString507(),

            [StringTable.GetString509()] = StringTable.GetString510(),
            [StringTable.GetString511()] = StringTable.GetString512(),
            [StringTable.GetString513()] = StringTable.GetString514(),
            [StringTable.GetString515()] = StringTable.GetString516(),
            [StringTable.GetString517()] = StringTable.GetString518(),
            [StringTable.GetString519()] = StringTable.GetString520(),
            [StringTable.GetString521()] = StringTable.GetString522(),
            [StringTable.GetString523()] = StringTable.GetString524(),
        };
    }

    /// <summary>
    /// Replaces any handler already registered under the same path, ignoring case. A null path
    /// throws ArgumentNullException.
    /// </summary>
    public static void Register(string fullFilePath, CommandHandler callback)
    {
        _handlers[fullFilePath] = callback;
    }
    /// <summary>
    /// A false result means either that no handler is registered or that the handler itself
    /// returned false. Callers cannot tell which.
    /// </summary>
    public static bool Dispatch(string fullFilePath, ClientSession session)
    {
        if (_handlers.TryGetValue(fullFilePath, out var callback))
        {
            Logger.LogDebugTagged(StringTable.GetString525() +  fullFilePath);
            return callback(session);
        }
        return false;
    }
        
    /// <summary>
    /// Gives the same result as Dispatch.
    /// </summary>
    public static bool TryDispatch(string fullFilePath, ClientSession session)
    {
        return Dispatch(fullFilePath, session);
    }


    /// <summary>
    /// Uses only the text after the last dot of the whole string. For example, "a.tar.gz" gives the
    /// entry for "gz", while "readme", "name." and blank input give the fallback. "v1.2/file" looks
    /// up "2/file", finds nothing, and also gives the fallback.
    /// </summary>
    public static string ResolveAlias(string fileName)
    {
        if (string.IsNullOrWhiteSpace(fileName))
            return StringTable.GetString421();

        var dotIndex = fileName.LastIndexOf('.');
        if (dotIndex < 0 || dotIndex >= fileName.Length - 1)
            return StringTable.GetString421();

        var ext = fileName.Substring(dotIndex + 1);

        if (_mimeTypes.TryGetValue(ext, out var mime))
            return mime;

        return StringTable.GetString421();
    }
    
    /// <summary>
    /// Gives the same result as ResolveAlias.
    /// </summary>
    public static string Resolve(string fileName)
    {
        return ResolveAlias(fileName);
    }

    /// <summary>
    /// The returned bool is what Dispatch passes back to its caller.
    /// </summary>
    public delegate bool CommandHandler(ClientSession session);
}
