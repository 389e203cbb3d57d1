namespace ZoomixImageViewer;

/// <summary>
/// Integer settings kept by name in a plain "name=value" file next to the program.
/// </summary>
public static class config_class
{
    public static string config_path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.ini");

    /// <summary>
    /// A name that was never written reads 0.
    /// </summary>
    public static int config_int_read(string name)
    {
        return config_all().TryGetValue(name, out var value) ? int.Parse(value) : 0;
    }

    public static void config_int_write(string name, int value)
    {
        var all = config_all();
        all[name] = value.ToString();
        File.WriteAllLines(config_path, all.Select(x => x.Key + "=" + x.Value));
    }

    private static Dictionary<string, string> config_all()
    {
        var all = new Dictionary<string, string>();
        if (!File.Exists(config_path)) return all;
        foreach (string line in File.ReadAllLines(config_path))
        {
            int i = line.IndexOf('=');
            if (i > 0) all[line.Substring(0, i)] = line.Substring(i + 1);
        }
        return all;
    }
}
