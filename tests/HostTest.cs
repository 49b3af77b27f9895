// Drives the game through the host, as a user would; the engine and Photon are static, so every
// test starts anew and the tests run one at a time.
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class HostTest
{
    protected readonly StringWriter Output = new StringWriter();
    protected readonly Host Host;

    protected HostTest(string scene = "Title")
    {
        Host = new Host(Output);
        Host.Start(scene);
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    protected string Run(params string[] commands)
    {
        int start = Output.GetStringBuilder().Length;
        foreach (string c in commands) Host.Execute(c);
        return Output.ToString().Substring(start);
    }

    protected static GameObject Find(string name) => Host.Find(name, false);

    protected static FMOD.Studio.EventState Sound(string path) =>
        FMODUnity.RuntimeManager.Instances.LastOrDefault(s => s.Path == path);

    /// <summary>No script threw.</summary>
    protected static void AssertNoException() => Assert.Empty(UnityPlayer.Exceptions);
}
