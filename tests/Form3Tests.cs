using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WindowsApplication1;
using Xunit;

// Each test works in a fresh temporary folder made the current directory, as the program works on
// the game's folder. All tests stay in this one class, so they never run side by side.
public class Form3Tests : IDisposable
{
    private readonly string previous = Environment.CurrentDirectory;
    private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public Form3Tests()
    {
        Directory.CreateDirectory(Path.Combine(folder, "save"));
        Environment.CurrentDirectory = folder;
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = previous;
        Directory.Delete(folder, true);
    }

    private string SavePath => Path.Combine(folder, "save", "Player.dat");
    private string ProfilesPath => Path.Combine(folder, "Profiles.ini");

    // Shows Form3, fills it in as a user does, clicks Convert and returns where the bar stands.
    private static int Convert(string version, bool unencrypted, bool profiles)
    {
        using (var form = new Form3())
        {
            form.Show();
            T Find<T>(string name) where T : Control => (T)form.Controls.Find(name, true).Single();
            Find<TextBox>("TextBox1").Text = version;
            Find<TextBox>("TextBox2").Text = "Player";
            Find<CheckBox>("CheckBox2").Checked = unencrypted;
            Find<CheckBox>("CheckBox1").Checked = profiles;
            Find<Button>("Button1").PerformClick();
            return Find<ProgressBar>("ProgressBar1").Value;
        }
    }

    [Fact]
    public void EncodedSaveGetsTheNewVersionOnLineTwo()
    {
        string[] save = { "13335", "1.20", "13334", "13333", "13332", "13331", "13330", "13329", "13328", "13327", "13326", "0" };
        File.WriteAllLines(SavePath, save);
        File.WriteAllText(ProfilesPath, "version=1.20\r\n");

        Assert.Equal(100, Convert("1.28", false, false));

        string[] expected = (string[])save.Clone();
        expected[1] = "1.28";
        Assert.Equal(expected, File.ReadAllLines(SavePath));
        Assert.Equal("version=1.20\r\n", File.ReadAllText(ProfilesPath));
    }

    [Fact]
    public void UnencryptedSaveIsEncodedIntoTwelveLines()
    {
        File.WriteAllLines(SavePath, new[] { "1.10", "1", "2", "3", "4", "5", "6", "7", "8", "100000" });

        Assert.Equal(100, Convert("1.28", true, false));

        string[] expected = { "13335", "1.28", "13334", "13333", "13332", "13331", "13330", "13329", "13328", "13343", "111287", "0" };
        Assert.Equal(expected, File.ReadAllLines(SavePath));

        // A line that is no whole number stops the conversion before the save is truncated.
        string[] bad = { "1.10", "1", "two", "3", "4", "5", "6", "7", "8", "9" };
        File.WriteAllLines(SavePath, bad);
        Assert.ThrowsAny<InvalidCastException>(() => Convert("1.28", true, false));
        Assert.Equal(bad, File.ReadAllLines(SavePath));
    }

    [Fact]
    public void EveryVersionLineOfProfilesIniIsSet()
    {
        File.WriteAllLines(SavePath, new[] { "13335", "1.20", "", "", "", "", "", "", "", "", "", "0" });
        File.WriteAllLines(ProfilesPath, new[] { "[Player]", "VERSION=1.20", "name=Player", "gameversion=1.0" });

        Assert.Equal(100, Convert("1.28", false, true));

        Assert.Equal(new[] { "[Player]", "Version=1.28", "name=Player", "Version=1.28" }, File.ReadAllLines(ProfilesPath));
        Assert.False(File.Exists(Path.Combine(folder, "temp.ini")));
    }
}
