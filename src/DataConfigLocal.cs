/*
 * Data shapes for server replies: a message with a result code, and a config payload of key/value
 * settings, banners, an enable flag, a theme URL and the current time as a string.
 */
using System.Collections.Generic;
using UnityEngine;

public class Response
{
    public string message { get; set; }
    public int resultCode { get; set; }
}

public class DataConfig
{
    public NodeDataConfig data { get; set; }
}

public class NodeDataConfig
{
    public List<NodeConfig> configs { get; set; }
    public List<NodeBanner> banners { get; set; }
    public int enable { get; set; }
    public Themes themes { get; set; }
    public string current_time { get; set; }
}

public class NodeConfig
{
    public string key { get; set; }
    public string value { get; set; }
    public string description { get; set; }
}

public class NodeBanner
{
}

public class Themes
{ 
    public string url { get; set; }
}
