// Stand-in of the app's web server: the lesson report, made from the steps and points the app sent.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace LearnServer
{
    public static class Report
    {
        /// <summary>Skill of a step by its platform (the number before the dot of platform_code).</summary>
        static string Skill(int platform) => platform switch
        {
            7 => "listens",            // video
            1 or 4 or 5 => "speaks",   // speech, iSpeak
            3 or 6 or 9 => "writes",   // drag and drop, tracing
            _ => "reads"               // choosing, flash cards and the other games
        };

        /// <summary>
        /// One row per turn of each step sent (or per step when it has no turns) under its skill;
        /// words and sentences are the distinct contents of one word or of several; rank is the share
        /// of learners whose point for the lesson is not above this learner's.
        /// </summary>
        public static object Of(State state, User user, string lessonId)
        {
            var rows = new Dictionary<string, List<object>> { ["listens"] = new(), ["speaks"] = new(), ["reads"] = new(), ["writes"] = new() };
            var contents = new HashSet<string>();
            var steps = (JObject)user.lessonSteps[lessonId] ?? new JObject();
            var stepData = state.Steps.Properties().SelectMany(p => p.Value).ToDictionary(s => (string)s["id"]);
            foreach (var step in steps.Properties())
            {
                stepData.TryGetValue(step.Name, out var data);
                var skill = Skill(int.Parse(((string)data?["platform_code"] ?? "0").Split('.')[0]));
                var turns = ((JObject)step.Value["result"])?.Properties().Select(t => t.Value).ToList() ?? new List<JToken>();
                if (turns.Count == 0) turns.Add(new JObject { ["content"] = (string)data?["name"] ?? step.Name, ["point"] = step.Value["point"] });
                foreach (var t in turns)
                {
                    rows[skill].Add(new { content = (string)t["content"], point = (float)t["point"], mp3OfSystem = (string)data?["video"] ?? "" });
                    contents.Add((string)t["content"]);
                }
            }
            float Mine(User u) => (float?)u.levelInfos.Properties().Select(l => l.Value["lessonPoints"]?[lessonId]).FirstOrDefault(p => p != null) ?? -1;
            var learners = state.Users.Where(u => Mine(u) >= 0).ToList();
            int rank = learners.Count == 0 ? 0 : 100 * learners.Count(u => Mine(u) <= Mine(user)) / learners.Count;
            return new
            {
                rank,
                totalWord = contents.Count(c => !c.Trim().Contains(' ')),
                totalSentence = contents.Count(c => c.Trim().Contains(' ')),
                listens = rows["listens"], speaks = rows["speaks"], reads = rows["reads"], writes = rows["writes"]
            };
        }
    }
}
