using Microsoft.Data.Sqlite;

namespace ZoomixImageViewer;

/// <summary>
/// The image DB: a SQLite file next to the program with one row per shown image file.
/// </summary>
public static class sql_class
{
    public static string db_path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zoomix.db");

    // sql_kensaku's sort and order pick from these fixed lists, so no caller's text reaches the SQL.
    private static readonly string[] sort_columns = { "path", "view_count", "last_view" };
    private static readonly string[] sort_orders = { "ASC", "DESC" };

    private static SqliteConnection sql_open()
    {
        var con = new SqliteConnection("Data Source=" + db_path);
        con.Open();
        using var cmd = con.CreateCommand();
        cmd.CommandText = "CREATE TABLE IF NOT EXISTS images (path TEXT PRIMARY KEY, view_count INTEGER NOT NULL, last_view TEXT NOT NULL)";
        cmd.ExecuteNonQuery();
        return con;
    }

    /// <summary>
    /// Records one showing of the file: its count goes up by one and its last-shown time is now.
    /// </summary>
    public static void sql_view(string path)
    {
        using var con = sql_open();
        using var cmd = con.CreateCommand();
        cmd.CommandText = "INSERT INTO images (path, view_count, last_view) VALUES ($path, 1, $now) "
            + "ON CONFLICT(path) DO UPDATE SET view_count = view_count + 1, last_view = $now";
        cmd.Parameters.AddWithValue("$path", path);
        cmd.Parameters.AddWithValue("$now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));
        cmd.ExecuteNonQuery();
    }

    public static List<string> sql_history(int limit) => sql_kensaku("", 2, 1, limit, 0);

    public static List<string> sql_ranking(int limit) => sql_kensaku("", 1, 1, limit, 0);

    /// <summary>
    /// The paths that contain word (all paths for an empty word), sorted by column sort (0 path,
    /// 1 times shown, 2 last shown) in direction order (0 ascending, 1 descending). A negative limit
    /// means no limit.
    /// </summary>
    public static List<string> sql_kensaku(string word, int sort, int order, int limit, int offset)
    {
        using var con = sql_open();
        using var cmd = con.CreateCommand();
        cmd.CommandText = "SELECT path FROM images WHERE instr(path, $word) > 0 ORDER BY "
            + sort_columns[sort] + " " + sort_orders[order] + " LIMIT $limit OFFSET $offset";
        cmd.Parameters.AddWithValue("$word", word);
        cmd.Parameters.AddWithValue("$limit", limit);
        cmd.Parameters.AddWithValue("$offset", offset);
        var paths = new List<string>();
        using var reader = cmd.ExecuteReader();
        while (reader.Read()) paths.Add(reader.GetString(0));
        return paths;
    }
}
