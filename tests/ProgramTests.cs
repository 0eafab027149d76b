using System.Diagnostics;
using Xunit;

// Runs the built program as its own process, as a user does, in a fresh folder, with its
// requests sent through http_proxy to stubs/server.py, so none reaches the fixed address.
public sealed class PictureService : IDisposable
{
    public readonly Process Server = Process.Start(new ProcessStartInfo("python3", "server.py 0") { RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory })!;
    public readonly string Proxy;

    public PictureService()
    {
        // Blocks until the stub prints its first line; the last space-separated word is its host
        // and port.
        Proxy = "http://" + Server.StandardOutput.ReadLine()!.Split(' ')[^1];
    }

    public void Dispose() => Server.Kill();
}

public class ProgramTests(PictureService service) : IClassFixture<PictureService>
{
    /// <summary>
    /// WriteAllText adds no BOM itself, so this character is written as the UTF-8 bytes EF BB BF.
    /// </summary>
    static readonly string Bom = "\uFEFF";
    /// <summary>
    /// xUnit creates a new instance per test, so every test gets its own empty folder.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory().FullName;

    (int code, string error) Run(string ini = null, bool bom = true)
    {
        if (ini != null) File.WriteAllText(Path.Combine(dir, "helpmesee.ini"), (bom ? Bom : "") + ini);
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "uploadpics.dll")) { WorkingDirectory = dir, RedirectStandardError = true };
        start.Environment["http_proxy"] = service.Proxy;
        // Both spellings of no_proxy are removed so an inherited exclusion can't let a request
        // skip the stub.
        start.Environment.Remove("no_proxy");
        start.Environment.Remove("NO_PROXY");
        using var process = Process.Start(start)!;
        // Read stderr to the end before waiting, so the child never stalls on a full pipe while
        // the test waits for it to exit.
        string error = process.StandardError.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, error);
    }

    string Read(string name) => File.ReadAllText(Path.Combine(dir, name));

    [Fact]
    public void WithoutSettingsLogsAndEndsCleanly()
    {
        Assert.Equal(0, Run().code);
        Assert.Equal("read helpmesee.ini ok\n0\nreadFromInternet\nread helpmesee IOException\n", Read("helpmesee.log"));
        Assert.False(File.Exists(Path.Combine(dir, "helpmesee.txt")));
    }

    [Fact]
    public void UnwritableLogEndsWithUncaughtException()
    {
        // A folder in the log's place makes writing the log fail.
        Directory.CreateDirectory(Path.Combine(dir, "helpmesee.log"));
        var (code, error) = Run();
        Assert.Equal(1, code);
        Assert.Contains("Exception in thread \"main\"", error);
    }

    [Fact]
    public void UploadsPhotoThenFetchesAnswer()
    {
        File.WriteAllBytes(Path.Combine(dir, "photo.jpg"), Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray());
        // An ini saved with a byte-order mark, as Notepad does, and one saved without.
        foreach (var (bom, picture) in new[] { (true, 7), (false, 8) })
        {
            Assert.Equal(0, Run($"photo.jpg\nu1\n{picture}\nwhat is this?\n", bom).code);
            Assert.StartsWith(service.Proxy + "/answer/", Read("helpmesee.url"));
            // A second run with an empty ini fetches the answer saved in helpmesee.url.
            Run("");
            Assert.Equal($"user u1 picture {picture}: 3000 bytes, asked: what is this?\n", Read("helpmesee.txt"));
        }
    }

    [Fact]
    public void FailuresLeaveFilesAlone()
    {
        File.WriteAllText(Path.Combine(dir, "helpmesee.url"), service.Proxy + "/answer/999\n");
        File.WriteAllText(Path.Combine(dir, "helpmesee.txt"), "old\n");
        Run("");
        Assert.Equal("old\n", Read("helpmesee.txt"));
        File.Delete(Path.Combine(dir, "helpmesee.url"));
        Assert.Equal(0, Run("missing.jpg\nu1\n7\nq\n").code);
        Assert.False(File.Exists(Path.Combine(dir, "helpmesee.url")));
    }
}
