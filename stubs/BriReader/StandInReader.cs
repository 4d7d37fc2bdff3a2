// Stand-in for an RFID reader on the network that speaks BRI, the text protocol of the readers:
// it listens on a TCP port of this machine, answers each command line with text ending in the
// prompt "OK>", and pushes "EVT:" lines. It plays the reader from files in its folder:
// - britags.txt: the tags in the field, a line each: "<tag id> FIELD=value FIELD=value ...";
//   READ reports them (the fields its schema names), WRITE changes them;
// - briattributes.txt: the reader's attributes, NAME=value lines; ATTRIB reads and sets them;
// - brireader.txt: "<command line>=<reply>" lines for what the reader answers as it is (BRIVER,
//   SWVER, HWPROD, CAP FIELDSTRENGTH MAX, ...), lines of a reply separated by '|';
//   "Hang=<command line>" makes the reader answer that command without its prompt;
// - brievents.txt: lines the reader sends as they come ("EVT:..."), taken away once sent;
//   a line "DROP" closes the link instead.
// While REPORT=EVENT reading is on it sends "EVT:TAG" for every tag it has not reported yet.
// Every command line it gets is logged to bricommands.txt; an EPC-text session starts with the
// handshake RPS110T1T1NA0000END1, answered with RPR1OK10T1T1OK00END1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class StandInReader : IDisposable
{
    readonly string dir;
    readonly TcpListener listener;
    readonly List<Session> sessions = new List<Session>();
    volatile bool running = true;

    public StandInReader(string folder, int port = 0)
    {
        dir = folder;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
        new Thread(Watch) { IsBackground = true }.Start();
    }

    public string Folder => dir;

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public static void Main(string[] args)
    {
        using (var reader = new StandInReader(args.Length > 1 ? args[1] : Directory.GetCurrentDirectory(), args.Length > 0 ? int.Parse(args[0]) : 2189))
        {
            Console.WriteLine("BRI stand-in reader on TCP://127.0.0.1:" + reader.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public void Dispose()
    {
        running = false;
        listener.Stop();
        Session[] all;
        lock (sessions) all = sessions.ToArray();
        foreach (var s in all) s.Close();
    }

    void Accept()
    {
        while (running)
        {
            try
            {
                var session = new Session(this, listener.AcceptTcpClient());
                lock (sessions) sessions.Add(session);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
            catch (Exception) when (!running) { }
            catch (SocketException) { }
        }
    }

    /// <summary>Sends what brievents.txt holds, and new tags to sessions reading by event.</summary>
    void Watch()
    {
        while (running)
        {
            Thread.Sleep(50);
            string file = Path.Combine(dir, "brievents.txt");
            string[] lines = null;
            try
            {
                if (File.Exists(file)) { lines = File.ReadAllLines(file); File.Delete(file); }
            }
            catch (IOException) { }
            Session[] all;
            lock (sessions) all = sessions.ToArray();
            foreach (var line in lines ?? new string[0])
                foreach (var s in all)
                    if (line.Trim() == "DROP") s.Close(); else s.Send(line + "\r\n");
            foreach (var s in all) s.ReportNewTags();
        }
    }

    internal void Remove(Session s) { lock (sessions) sessions.Remove(s); }

    // ---- the reader's state, kept in its files ----

    internal List<string> TagLines()
    {
        string file = Path.Combine(dir, "britags.txt");
        lock (this) return File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToList() : new List<string>();
    }

    internal void SaveTags(List<string> lines)
    {
        lock (this) File.WriteAllLines(Path.Combine(dir, "britags.txt"), lines);
    }

    internal Dictionary<string, string> Values(string name)
    {
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        string file = Path.Combine(dir, name);
        if (File.Exists(file))
            foreach (var line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
            }
        return values;
    }

    internal void SetValue(string name, string key, string value)
    {
        lock (this)
        {
            var values = Values(name);
            values[key] = value;
            File.WriteAllLines(Path.Combine(dir, name), values.Select(v => v.Key + "=" + v.Value));
        }
    }
}

/// <summary>A tag as the reader holds it: its id and its named fields.</summary>
class StandInTag
{
    public string Id;
    public List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

    public static StandInTag Parse(string line)
    {
        var words = Session.Words(line);
        var tag = new StandInTag { Id = words[0] };
        foreach (var w in words.Skip(1))
        {
            int eq = w.IndexOf('=');
            if (eq > 0) tag.Fields.Add(new KeyValuePair<string, string>(w.Substring(0, eq).ToUpperInvariant(), w.Substring(eq + 1)));
        }
        return tag;
    }

    public string Get(string field)
    {
        field = field.ToUpperInvariant();
        if (field == "TAGID" || field == "EPCID") return Id;
        foreach (var f in Fields) if (f.Key == field) return f.Value;
        return null;
    }

    public bool Set(string field, string value)
    {
        int i = Fields.FindIndex(f => f.Key == field.ToUpperInvariant());
        if (i < 0) return false;
        Fields[i] = new KeyValuePair<string, string>(Fields[i].Key, value);
        return true;
    }

    public override string ToString() => Id + string.Concat(Fields.Select(f => " " + f.Key + "=" + f.Value));
}

class Session
{
    readonly StandInReader reader;
    readonly TcpClient client;
    readonly NetworkStream stream;
    // REPORT=EVENT reading: its schema and filter, and the tags already reported.
    string[] eventSchema;
    List<string> eventFilter;
    HashSet<string> reported;

    public Session(StandInReader owner, TcpClient tcp)
    {
        reader = owner;
        client = tcp;
        stream = tcp.GetStream();
    }

    public void Run()
    {
        var line = new StringBuilder();
        var buffer = new byte[4096];
        try
        {
            int n;
            while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                for (int i = 0; i < n; i++)
                {
                    char c = (char)buffer[i];
                    if (c == '\n')
                    {
                        string command = line.ToString().Trim();
                        line.Clear();
                        lock (reader) File.AppendAllText(Path.Combine(reader.Folder, "bricommands.txt"), command + "\n");
                        var facts = reader.Values("brireader.txt");
                        string hang;
                        facts.TryGetValue("Hang", out hang);
                        string reply = Answer(command, facts);
                        Send(reply + (hang != null && hang.Trim().Equals(command, StringComparison.OrdinalIgnoreCase) ? "" : "OK>\r\n"));
                    }
                    else if (c != '\r') line.Append(c);
                    // The handshake of an EPC-text session comes without a line end.
                    if (line.ToString() == "RPS110T1T1NA0000END1")
                    {
                        line.Clear();
                        Send("RPR1OK10T1T1OK00END1");
                    }
                }
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
        Close();
    }

    public void Send(string text)
    {
        var bytes = Encoding.ASCII.GetBytes(text);
        try { lock (this) stream.Write(bytes, 0, bytes.Length); }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
    }

    public void Close()
    {
        client.Close();
        reader.Remove(this);
    }

    /// <summary>Words of a command; a quoted word keeps its spaces.</summary>
    internal static List<string> Words(string text)
    {
        var words = new List<string>();
        var word = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in text)
        {
            if (c == '"') { quoted = !quoted; word.Append(c); any = true; }
            else if (c == ' ' && !quoted) { if (any) words.Add(word.ToString()); word.Clear(); any = false; }
            else { word.Append(c); any = true; }
        }
        if (any) words.Add(word.ToString());
        return words;
    }

    static string Unquote(string value) => value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"' ? value.Substring(1, value.Length - 2) : value;

    static string Lines(IEnumerable<string> lines) => string.Concat(lines.Select(l => l + "\r\n"));

    string Answer(string command, Dictionary<string, string> facts)
    {
        if (command.Length == 0) return "";
        var words = Words(command);
        string verb = words[0].ToUpperInvariant();
        string known;
        if (facts.TryGetValue(command, out known))
            return Lines(known.Split('|'));
        switch (verb)
        {
            case "READ": return Read(words.Skip(1).ToList());
            case "WRITE": return Write(words.Skip(1).ToList());
            case "ATTRIB": return Attrib(words.Skip(1).ToList());
            case "TRIGGER":
                if (words.Count < 2) return "ERR\r\n";
                reader.SetValue("britriggers.txt", Unquote(words[1]), string.Join(" ", words.Skip(2)));
                return "";
            case "TRIGGERWAIT": return "";
            case "DCE":
                // DCE BUTTON <name>[=ON|OFF]: the buttons' states are attributes BUTTON.<name>.
                if (words.Count == 3 && words[1].ToUpperInvariant() == "BUTTON")
                {
                    string[] button = words[2].Split('=');
                    if (button.Length == 2) { reader.SetValue("briattributes.txt", "BUTTON." + button[0], button[1]); return ""; }
                    string state;
                    return reader.Values("briattributes.txt").TryGetValue("BUTTON." + button[0], out state) ? button[0] + "=" + state + "\r\n" : "ERR\r\n";
                }
                return "ERR\r\n";
            default: return "ERR\r\n";
        }
    }

    /// <summary>READ [fields] [TAGTYPE=t] [WHERE f=v [AND f=v]] [REPORT=EVENT|EVENTALL|NO], READ POLL, READ STOP.</summary>
    string Read(List<string> words)
    {
        if (words.Count == 1 && words[0].ToUpperInvariant() == "STOP") { eventSchema = null; return ""; }
        if (words.Count == 1 && words[0].ToUpperInvariant() == "POLL")
            return polled == null ? "ERR\r\n" : Report(polledSchema, polled);
        var schema = new List<string>();
        var filter = new List<string>();
        string report = null;
        bool where = false;
        foreach (var w in words)
        {
            string upper = w.ToUpperInvariant();
            if (upper.StartsWith("REPORT=")) report = upper.Substring(7);
            else if (upper == "WHERE") where = true;
            else if (upper == "AND") continue;
            else if (where || upper.StartsWith("TAGTYPE=")) filter.Add(w);
            else schema.Add(w);
        }
        if (report == "EVENT" || report == "EVENTALL")
        {
            reported = new HashSet<string>();
            eventFilter = filter;
            eventSchema = schema.ToArray();
            return "";
        }
        if (report == "NO") { polledSchema = schema.ToArray(); polled = filter; return ""; }
        return Report(schema.ToArray(), filter);
    }

    string[] polledSchema;
    List<string> polled;

    IEnumerable<StandInTag> Matching(List<string> filter) =>
        reader.TagLines().Select(StandInTag.Parse).Where(tag => filter.All(condition =>
        {
            int eq = condition.IndexOf('=');
            return eq > 0 && string.Equals(tag.Get(condition.Substring(0, eq)), Unquote(condition.Substring(eq + 1)), StringComparison.OrdinalIgnoreCase);
        }));

    static string TagLine(StandInTag tag, string[] schema) =>
        tag.Id + string.Concat(schema.Select(field => " " + (tag.Get(field) ?? "RDERR")));

    string Report(string[] schema, List<string> filter) => Lines(Matching(filter).Select(t => TagLine(t, schema)));

    /// <summary>While event reading is on: an EVT:TAG line for each tag not reported yet.</summary>
    public void ReportNewTags()
    {
        var schema = eventSchema;
        if (schema == null) return;
        foreach (var tag in Matching(eventFilter))
        {
            string line = TagLine(tag, schema);
            if (reported.Add(line)) Send("EVT:TAG " + line + "\r\n");
        }
    }

    /// <summary>WRITE f=v[,f=v] WHERE f=v: a line per tag written, its id and a status per field.</summary>
    string Write(List<string> words)
    {
        int where = words.FindIndex(w => w.ToUpperInvariant() == "WHERE");
        if (where < 1) return "ERR\r\n";
        var assignments = new List<string>();
        var part = new StringBuilder();
        bool quoted = false;
        foreach (char c in string.Join(" ", words.Take(where)))
        {
            if (c == '"') quoted = !quoted;
            if (c == ',' && !quoted) { assignments.Add(part.ToString()); part.Clear(); }
            else part.Append(c);
        }
        assignments.Add(part.ToString());
        var filter = words.Skip(where + 1).Where(w => w.ToUpperInvariant() != "AND").ToList();
        var matching = new HashSet<string>(Matching(filter).Select(t => t.Id));
        var lines = reader.TagLines();
        var reply = new List<string>();
        for (int i = 0; i < lines.Count; i++)
        {
            var tag = StandInTag.Parse(lines[i]);
            if (!matching.Contains(tag.Id)) continue;
            var statuses = assignments.Select(a =>
            {
                int eq = a.IndexOf('=');
                return eq > 0 && tag.Set(a.Substring(0, eq).Trim(), Unquote(a.Substring(eq + 1).Trim())) ? "WROK" : "WRERR";
            }).ToList();
            lines[i] = tag.ToString();
            reply.Add(tag.Id + " " + string.Join(" ", statuses));
        }
        reader.SaveTags(lines);
        return Lines(reply);
    }

    /// <summary>ATTRIB (all), ATTRIB NAME (its value), ATTRIB NAME=value [NAME=value ...] (set).</summary>
    string Attrib(List<string> words)
    {
        var values = reader.Values("briattributes.txt");
        if (words.Count == 0) return Lines(values.Select(v => v.Key + "=" + v.Value));
        if (words.Count == 1 && !words[0].Contains("="))
        {
            string value;
            return values.TryGetValue(words[0], out value) ? words[0].ToUpperInvariant() + "=" + value + "\r\n" : "ERR\r\n";
        }
        foreach (var w in words)
        {
            int eq = w.IndexOf('=');
            if (eq < 1) return "ERR\r\n";
            reader.SetValue("briattributes.txt", w.Substring(0, eq).ToUpperInvariant(), w.Substring(eq + 1));
        }
        return "";
    }
}
