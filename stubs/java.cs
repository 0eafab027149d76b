// Stand-in for the Java class library that IKVM's runtime brings: only the members that src/
// calls, written over .NET's own classes. Each failure reaches the caller as the java.*
// exception that Java throws there, since the program catches only those.
namespace java.lang
{
    public class Object { }

    public class Throwable : global::System.Exception
    {
        public Throwable(string message) : base(message) { }

        public static void instancehelper_printStackTrace(global::System.Exception _this)
        {
            global::System.Console.Error.WriteLine(_this);
        }
    }

    public class Exception : Throwable
    {
        public Exception(string message) : base(message) { }
    }

    public class Thread
    {
        // Java code runs on the main thread alone.
        private static readonly Thread main = new Thread();

        public static Thread currentThread()
        {
            return main;
        }

        public ThreadGroup getThreadGroup()
        {
            return new ThreadGroup();
        }
    }

    public class ThreadGroup
    {
        // Reports what escaped as Java does, on standard error.
        public void uncaughtException(Thread t, global::System.Exception e)
        {
            global::System.Console.Error.Write("Exception in thread \"main\" ");
            Throwable.instancehelper_printStackTrace(e);
        }
    }

    // What the two builders share, as in Java.
    public abstract class AbstractStringBuilder
    {
        protected readonly global::System.Text.StringBuilder text = new global::System.Text.StringBuilder();

        public string toString()
        {
            return text.ToString();
        }
    }

    public class StringBuilder : AbstractStringBuilder
    {
        public StringBuilder append(string str)
        {
            text.Append(str);
            return this;
        }
    }

    public class StringBuffer : AbstractStringBuilder
    {
        public StringBuffer append(string str)
        {
            text.Append(str);
            return this;
        }
    }
}

namespace java.io
{
    public class IOException : global::java.lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }

        // Opens a file, turning .NET's failure into the one Java throws.
        internal static T open<T>(string name, global::System.Func<T> opener)
        {
            try
            {
                return opener();
            }
            catch (global::System.Exception e) when (e is global::System.IO.IOException || e is global::System.UnauthorizedAccessException)
            {
                throw new FileNotFoundException(name + " (" + e.Message + ")");
            }
        }
    }

    public class InputStream
    {
        internal readonly global::System.IO.Stream stream;

        internal InputStream(global::System.IO.Stream stream)
        {
            this.stream = stream;
        }

        // Java gives -1 at the end, where .NET gives 0.
        public int read(byte[] b)
        {
            int count = stream.Read(b, 0, b.Length);
            return count == 0 && b.Length > 0 ? -1 : count;
        }

        public void close()
        {
            stream.Dispose();
        }
    }

    public class FileInputStream : InputStream
    {
        public FileInputStream(string name) : base(FileNotFoundException.open(name, () => global::System.IO.File.OpenRead(name))) { }
    }

    public class OutputStream
    {
        internal readonly global::System.IO.Stream stream;

        internal OutputStream(global::System.IO.Stream stream)
        {
            this.stream = stream;
        }

        public void write(byte[] b, int off, int len)
        {
            stream.Write(b, off, len);
        }

        public void flush()
        {
            stream.Flush();
        }

        public void close()
        {
            stream.Dispose();
        }
    }

    public class DataOutputStream : OutputStream
    {
        public DataOutputStream(OutputStream output) : base(output.stream) { }

        // Java writes the low byte of each char and drops the high one.
        public void writeBytes(string s)
        {
            foreach (char c in s)
            {
                stream.WriteByte((byte)c);
            }
        }
    }

    public class Reader
    {
        internal readonly global::System.IO.TextReader reader;

        internal Reader(global::System.IO.TextReader reader)
        {
            this.reader = reader;
        }

        public void close()
        {
            reader.Dispose();
        }
    }

    public class InputStreamReader : Reader
    {
        // UTF-8, the only charset src/ names. Without a preamble to look for, the reader keeps a
        // byte-order mark as a character, as Java does; main drops it itself.
        public InputStreamReader(InputStream input, string charsetName)
            : base(new global::System.IO.StreamReader(input.stream, new global::System.Text.UTF8Encoding(false), false)) { }
    }

    public class FileReader : InputStreamReader
    {
        public FileReader(string fileName) : base(new FileInputStream(fileName), "UTF-8") { }
    }

    public class BufferedReader : Reader
    {
        // .NET's StreamReader buffers already.
        public BufferedReader(Reader input) : base(input.reader) { }

        public string readLine()
        {
            return reader.ReadLine();
        }
    }

    public class PrintWriter
    {
        private readonly global::System.IO.TextWriter writer;

        // UTF-8 with no byte-order mark, as Java writes it; lines end with the line separator.
        public PrintWriter(string fileName, string csn)
        {
            writer = FileNotFoundException.open(fileName, () => new global::System.IO.StreamWriter(fileName, false, new global::System.Text.UTF8Encoding(false)));
        }

        public void println(string x)
        {
            writer.WriteLine(x);
        }

        public void println(int x)
        {
            writer.WriteLine(x);
        }

        public void close()
        {
            writer.Dispose();
        }
    }
}

namespace java.net
{
    public class MalformedURLException : global::java.io.IOException
    {
        public MalformedURLException(string message) : base(message) { }
    }

    public static class URLEncoder
    {
        // Form encoding in UTF-8, the only charset src/ names. WebUtility leaves '!', '(' and ')'
        // as they are, where Java encodes them.
        public static string encode(string s, string enc)
        {
            return global::System.Net.WebUtility.UrlEncode(s).Replace("!", "%21").Replace("(", "%28").Replace(")", "%29");
        }
    }

    public class URL
    {
        private readonly global::System.Uri uri;

        public URL(string spec)
        {
            if (!global::System.Uri.TryCreate(spec, global::System.UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                throw new MalformedURLException("no http protocol: " + spec);
            }
        }

        public HttpURLConnection openConnection()
        {
            return new HttpURLConnection(uri);
        }
    }

    public class HttpURLConnection
    {
        private readonly global::System.Uri uri;
        private readonly global::System.Collections.Generic.Dictionary<string, string> properties = new global::System.Collections.Generic.Dictionary<string, string>(global::System.StringComparer.OrdinalIgnoreCase);
        private string method = "GET";
        private int connectTimeout;
        private int readTimeout;
        private global::System.IO.MemoryStream body;
        private global::System.Net.Http.HttpClient client;
        private global::System.Net.Http.HttpResponseMessage response;

        internal HttpURLConnection(global::System.Uri uri)
        {
            this.uri = uri;
        }

        // HttpClient has no switch for these: it always reads the reply, caches nothing and asks nobody.
        public void setDoInput(bool doinput) { }

        public void setDoOutput(bool dooutput) { }

        public void setUseCaches(bool usecaches) { }

        public void setAllowUserInteraction(bool allowuserinteraction) { }

        public void setReadTimeout(int timeout)
        {
            readTimeout = timeout;
        }

        public void setConnectTimeout(int timeout)
        {
            connectTimeout = timeout;
        }

        public void setRequestMethod(string method)
        {
            this.method = method;
        }

        public void setRequestProperty(string key, string value)
        {
            properties[key] = value;
        }

        // What is written here is kept, and sent as the body when the request goes out.
        public global::java.io.OutputStream getOutputStream()
        {
            return new global::java.io.OutputStream(body ??= new global::System.IO.MemoryStream());
        }

        // Sends the request once, through the default proxy, which honours http_proxy.
        public void connect()
        {
            if (response != null)
            {
                return;
            }
            global::System.Net.Http.SocketsHttpHandler handler = new global::System.Net.Http.SocketsHttpHandler();
            if (connectTimeout > 0)
            {
                handler.ConnectTimeout = global::System.TimeSpan.FromMilliseconds(connectTimeout);
            }
            client = new global::System.Net.Http.HttpClient(handler);
            // Java's 0 waits for ever; the reply may take the read time-out after the connection.
            client.Timeout = readTimeout > 0 ? global::System.TimeSpan.FromMilliseconds(connectTimeout + readTimeout) : global::System.Threading.Timeout.InfiniteTimeSpan;
            global::System.Net.Http.HttpRequestMessage request = new global::System.Net.Http.HttpRequestMessage(new global::System.Net.Http.HttpMethod(method), uri);
            if (body != null)
            {
                request.Content = new global::System.Net.Http.ByteArrayContent(body.ToArray());
            }
            foreach (global::System.Collections.Generic.KeyValuePair<string, string> property in properties)
            {
                // Content-Type and the like belong to the body.
                if (!request.Headers.TryAddWithoutValidation(property.Key, property.Value))
                {
                    request.Content?.Headers.TryAddWithoutValidation(property.Key, property.Value);
                }
            }
            try
            {
                response = client.Send(request);
            }
            catch (global::System.Exception e) when (e is global::System.Net.Http.HttpRequestException || e is global::System.OperationCanceledException)
            {
                throw new global::java.io.IOException(e.Message);
            }
        }

        // Java throws for an error status here: FileNotFoundException for 404, IOException for the rest.
        public global::java.io.InputStream getInputStream()
        {
            connect();
            int code = (int)response.StatusCode;
            if (code == 404)
            {
                throw new global::java.io.FileNotFoundException(uri.ToString());
            }
            if (code >= 400)
            {
                throw new global::java.io.IOException("Server returned HTTP response code: " + code + " for URL: " + uri);
            }
            return new global::java.io.InputStream(response.Content.ReadAsStream());
        }

        public void disconnect()
        {
            response?.Dispose();
            client?.Dispose();
        }
    }
}
