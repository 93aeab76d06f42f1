using System.Collections.Generic;
using System.IO;
using Models;
using Newtonsoft.Json;

/// <summary>
/// The game's static data, read on first use from the data file shipped with the client.
/// </summary>
public class StaticDb
{
    static StaticDb s_instance;

    public Dictionary<int, StaticData.text> text;
    public Dictionary<int, StaticData.vehicle> vehicle;
    public Dictionary<int, StaticData.level> level;

    public static StaticDb Instance
    {
        get
        {
            if (s_instance == null)
            {
                using (var reader = new StreamReader(typeof(StaticDb).Assembly.GetManifestResourceStream("StaticDb.json")))
                {
                    s_instance = JsonConvert.DeserializeObject<StaticDb>(reader.ReadToEnd());
                }
            }
            return s_instance;
        }
    }
}
