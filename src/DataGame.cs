/*
 * Data shape for a game response: a result code wrapping one game with its media links, questions,
 * answers, characters, selections, per-platform pack files and two timing values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class DataGame
{
    public int resultCode { get; set; }
    public Data data { get; set; }
}


public class Data
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string image { get; set; }
    public string video { get; set; }
    public string sub_video { get; set; }
    public List<Question> questions { get; set; }
    public List<Answer> answers { get; set; }
    /// <summary>
    /// Required.Default lets Json.NET accept these properties when they are absent or null, so
    /// games without characters, selections or pack files still deserialize and leave the field
    /// null.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public List<Character> characters { get; set; }
    [JsonProperty(Required = Required.Default)]
    public List<AdditionalItems> selections { get; set; }
    public string platform_code { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string pack_file { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string pack_file_ios { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string pack_file_window { get; set; }
    public int appearanceTime { get; set; }
    public int rankingTime { get; set; }
}
