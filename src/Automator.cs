using UnityEngine;
using System.Diagnostics;

public class Automator : ScriptableObject
{
    [Tooltip("The AssetList.asset file that is generated from Airtable")]
    [SerializeField] public AssetList assetList;

    [Tooltip("Wire up the RecipesBook.asset file here (You can find it in /Assets/Data)")]
    [SerializeField] public RecipeBook recipeBook;

    [Tooltip("The SnapChannelList.asset file that is generated from Airtable")]
    [SerializeField] public SnapChannelList snapChannelList;

    [SerializeField, HideInInspector] public string lastFetchedTimeString = string.Empty;
    [SerializeField, HideInInspector] public string lastGeneratedTimeString = string.Empty;

    /// <summary>
    /// Uses a script to sync local Scriptable Object data with data from our Airtable.
    /// </summary>
    public void FetchAirtableData()
    {
        string currentDir = System.Environment.CurrentDirectory;
        var airtableCompilerPath = currentDir + "/scripts/airtable_compiler";
        ProcessStartInfo start = new ProcessStartInfo("ruby")
        {
            Arguments = airtableCompilerPath + " --download",
            RedirectStandardInput = true,
            RedirectStandardError = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };

        var proc = new System.Diagnostics.Process { StartInfo = start };
        proc.Start();
        // Stderr is read in the background while stdout is read, so a script that fills the stderr
        // buffer first cannot stall both processes.
        var errorsRead = proc.StandardError.ReadToEndAsync();
        var output = proc.StandardOutput.ReadToEnd();
        var errors = errorsRead.Result;
        proc.WaitForExit();

        // A nonzero exit code logs stdout and stderr together as one error.
        if (proc.ExitCode == 0)
        {
            UnityEngine.Debug.Log(output);
        }
        else
        {
            UnityEngine.Debug.LogError(output + errors);
        }
        proc.Close();
    }
}
