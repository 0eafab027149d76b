using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

public class uploadpics : global::java.lang.Object
{
    internal static global::java.io.PrintWriter mylog;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ThrowsAttribute(new string[] { "java.io.FileNotFoundException", "java.io.UnsupportedEncodingException" })]
    public static void main(string[] args)
    {
        int lineCount = 0;
        string[] settings = new string[4];
        // Outside the try: without a log there is nothing to go on with, so main throws.
        mylog = new global::java.io.PrintWriter("helpmesee.log", "UTF-8");
        try
        {
            global::java.io.BufferedReader bufferedReader = new global::java.io.BufferedReader(new global::java.io.InputStreamReader(new global::java.io.FileInputStream("helpmesee.ini"), "UTF-8"));
            string line;
            while ((line = bufferedReader.readLine()) != null)
            {
                // Only the first four lines are kept. Any further lines are ignored.
                if (lineCount >= 4)
                {
                    break;
                }
                // Drops a byte-order mark, as Notepad writes before the first line; a file without
                // one keeps its first character.
                if (lineCount == 0 && line.StartsWith('\uFEFF'))
                {
                    line = line.Substring(1);
                }
                settings[lineCount] = line;
                lineCount++;
            }
            bufferedReader.close();
        }
        catch (global::java.io.IOException ex)
        {
            global::java.io.IOException mapped = ByteCodeHelper.MapException<global::java.io.IOException>(ex, ByteCodeHelper.MapFlags.NoRemapping);
            global::java.lang.Throwable.instancehelper_printStackTrace(mapped);
        }
        mylog.println("read helpmesee.ini ok");
        // Logs how many settings lines were read, from 0 to 4.
        mylog.println(lineCount);
        if (lineCount == 4)
        {
            mylog.println(new global::java.lang.StringBuilder().append("uploadFile ").append(settings[0]).append(" ")
                .append(settings[1])
                .append(" ")
                .append(settings[2])
                .append(" ")
                .append(settings[3])
                .toString());
            uploadFile(settings[0], settings[1], settings[2], settings[3]);
        }
        else
        {
            mylog.println("readFromInternet");
            // An empty address is shorter than three characters, so readFromInternet takes its
            // address from helpmesee.url.
            readFromInternet("");
        }
        mylog.close();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static int uploadFile(string filePath, string userId, string pictureNumber, string query)
    {
        global::java.net.HttpURLConnection connection = null;
        global::java.io.DataOutputStream output = null;
        string baseUrl = "http://203.0.113.10/demo-s3wap/";
        string page = "tkbwap.php";
        string lineEnd = "\r\n";
        string twoHyphens = "--";
        string boundary = "*****";
        try
        {
            // Only the query is URL-encoded. The user id and picture number go into the address
            // unchanged.
            query = global::java.net.URLEncoder.encode(query, "UTF-8");
            string address = new global::java.lang.StringBuilder().append(baseUrl).append(page)
                .append("?userid=")
                .append(userId)
                .append("&picnumb=")
                .append(pictureNumber)
                .append("&q=")
                .append(query)
                .toString();
            mylog.println(address);
            global::java.net.URL url = new global::java.net.URL(address);
            connection = (global::java.net.HttpURLConnection)url.openConnection();
            connection.setDoInput(true);
            connection.setDoOutput(true);
            connection.setUseCaches(false);
            // Both timeouts are 300000 ms, which is five minutes, to leave room for large uploads.
            connection.setReadTimeout(300000);
            connection.setConnectTimeout(300000);
            connection.setRequestMethod("POST");
            connection.setAllowUserInteraction(true);
            connection.setRequestProperty("HTTP-Version", "HTTP/1.0");
            connection.setRequestProperty("Connection", "Keep-Alive");
            connection.setRequestProperty("Charset", "UTF-8");
            // The body must use this same boundary. Each part starts with "--*****" and the body
            // ends with "--*****--".
            connection.setRequestProperty("Content-Type", new global::java.lang.StringBuilder().append("multipart/form-data;boundary=").append(boundary).toString());
            mylog.println("uploadpic 0000");
            output = new global::java.io.DataOutputStream(connection.getOutputStream());
            output.writeBytes(new global::java.lang.StringBuilder().append(twoHyphens).append(boundary).append(lineEnd).toString());
            output.writeBytes(new global::java.lang.StringBuilder().append("Content-Disposition: form-data; name=\"myfile\";filename=\"photo.jpg\"").append(lineEnd).toString());
            // The empty line ends the part headers. The raw file bytes follow.
            output.writeBytes(lineEnd);
            mylog.println(filePath);
            global::java.io.FileInputStream fileInput = new global::java.io.FileInputStream(filePath);
            int bufferSize = 1024;
            byte[] buffer = new byte[bufferSize];
            mylog.println("uploadpic 1122");
            int count;
            // Copies the file in chunks of up to 1024 bytes. Only the count actually read is
            // written, so the last partial chunk is not padded.
            while ((count = fileInput.read(buffer)) != -1)
            {
                output.write(buffer, 0, count);
            }
            output.writeBytes(lineEnd);
            // The trailing "--" marks the closing boundary, so the server knows no more parts
            // follow.
            output.writeBytes(new global::java.lang.StringBuilder().append(twoHyphens).append(boundary).append(twoHyphens).append(lineEnd).toString());
            fileInput.close();
            output.flush();
            mylog.println("uploadpic done! get response");
            global::java.io.InputStream input = connection.getInputStream();
            global::java.lang.StringBuffer response = new global::java.lang.StringBuffer();
            global::java.io.BufferedReader reader = new global::java.io.BufferedReader(new global::java.io.InputStreamReader(input, "utf-8"));
            string line;
            while ((line = reader.readLine()) != null)
            {
                // Lines are joined with no separator, so a multi-line reply is saved as a single
                // line.
                response.append(line);
            }
            output.close();
            output = null;
            connection.disconnect();
            // Nulling both fields keeps the cleanup after the catch from closing them a second
            // time.
            connection = null;
            string result = response.toString();
            global::java.io.PrintWriter urlWriter = new global::java.io.PrintWriter("helpmesee.url", "UTF-8");
            urlWriter.println(result);
            urlWriter.close();
            return 0;
        }
        catch (global::System.Exception ex)
        {
            // Exceptions that do not map to java.lang.Exception are rethrown. Java exceptions are
            // reported and fall through to the cleanup below.
            if (ByteCodeHelper.MapException<global::java.lang.Exception>(ex, ByteCodeHelper.MapFlags.Unused) == null)
            {
                throw;
            }
            global::java.lang.Throwable.instancehelper_printStackTrace(ex);
        }
        // Reached only after a failure, because the success path returns early.
        if (connection != null)
        {
            connection.disconnect();
        }
        if (output != null)
        {
            try
            {
                output.close();
            }
            catch (global::java.io.IOException ex)
            {
                global::java.io.IOException mapped = ByteCodeHelper.MapException<global::java.io.IOException>(ex, ByteCodeHelper.MapFlags.NoRemapping);
                global::java.lang.Throwable.instancehelper_printStackTrace(mapped);
            }
        }
        return 1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static int readFromInternet(string address)
    {
        // Addresses shorter than three characters are replaced by the first line of helpmesee.url.
        // If that file is empty, the address stays as it was.
        if (address == null || address.Length <= 2)
        {
            try
            {
                string fileName = "helpmesee.url";
                global::java.io.FileReader fileReader = new global::java.io.FileReader(fileName);
                global::java.io.BufferedReader reader = new global::java.io.BufferedReader(fileReader);
                string line;
                if ((line = reader.readLine()) != null)
                {
                    address = line;
                }
                reader.close();
                fileReader.close();
            }
            catch (global::java.io.IOException ex)
            {
                global::java.io.IOException mapped = ByteCodeHelper.MapException<global::java.io.IOException>(ex, ByteCodeHelper.MapFlags.NoRemapping);
                global::java.lang.Throwable.instancehelper_printStackTrace(mapped);
                mylog.println("read helpmesee IOException");
                return 1;
            }
        }
        global::java.net.HttpURLConnection connection = null;
        try
        {
            global::java.net.URL url = new global::java.net.URL(address);
            connection = (global::java.net.HttpURLConnection)url.openConnection();
            // The read timeout is 10 s and the connect timeout is 15 s.
            connection.setReadTimeout(10000);
            connection.setConnectTimeout(15000);
            connection.setRequestMethod("GET");
            connection.setRequestProperty("accept", "*/*");
            connection.setDoInput(true);
            connection.connect();
            global::java.io.InputStream input = connection.getInputStream();
            global::java.io.BufferedReader reader = new global::java.io.BufferedReader(new global::java.io.InputStreamReader(input, "utf-8"));
            string line;
            // An empty reply leaves helpmesee.txt untouched.
            if ((line = reader.readLine()) != null)
            {
                global::java.io.PrintWriter writer = new global::java.io.PrintWriter("helpmesee.txt", "UTF-8");
                writer.println(line);
                writer.close();
            }
            input.close();
            connection.disconnect();
            connection = null;
            return 0;
        }
        catch (global::java.net.MalformedURLException)
        {
            if (connection != null)
            {
                connection.disconnect();
            }
            return 1;
        }
        catch (global::java.io.IOException)
        {
            if (connection != null)
            {
                connection.disconnect();
            }
            return 1;
        }
        catch (global::System.Exception ex)
        {
            // Only Java exceptions are handled here. Anything else is rethrown.
            if (ByteCodeHelper.MapException<global::java.lang.Exception>(ex, ByteCodeHelper.MapFlags.Unused) == null)
            {
                throw;
            }
            if (connection != null)
            {
                connection.disconnect();
            }
            return 1;
        }
    }
}
