/*
 * Measures the wall-clock time of named tasks and files each one under a slash-separated path made
 * from the profiler name and a stack of level names. StartTimer captures the current path prefix
 * and a start time under a new integer id. StopTimer, called by id or by name, removes that
 * running entry and adds the elapsed seconds to a record kept per full name. GetFlattenDataString
 * prints those records as aligned text rows. The prefix is fixed when a timer starts, so levels
 * changed later do not rename running timers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Random = UnityEngine.Random;

public class TelralixProfiler
{
    class RunningTimerData
    {
        public int Id;
        public string FullName;
        public DateTime StartTime;
    }

    static TelralixProfiler mainProfiler;

    Dictionary<string, ProfileTimerData> data = new Dictionary<string, ProfileTimerData>();
    Dictionary<int, RunningTimerData> running = new Dictionary<int, RunningTimerData>();

    int nextTaskID;

    string name;
    List<string> levels;
    string currentBaseName;

    public TelralixProfiler(string name)
    {
        this.name = name;
        levels = new List<string>();
        RefreshCurrentBaseName();
    }

    public static TelralixProfiler MainProfiler
    {
        get { return mainProfiler; }
    }

    public static void ResetMainProfiler(string name)
    {
        mainProfiler = new TelralixProfiler(name);
    }

    public int StartTimer(string timerName)
    {
        // Ids come from a counter that only increments, so they do not repeat within one instance;
        // with profiler "Game", level "Load" and timer "Map", FullName is "Game/Load/Map".
        RunningTimerData timerData = new RunningTimerData { Id = nextTaskID++, FullName = currentBaseName + timerName, StartTime = DateTime.Now };
        running.Add(timerData.Id, timerData);
        return timerData.Id;
    }

    public void StopTimer(int id)
    {
        RunningTimerData timerData;
        // An unknown or already-stopped id does nothing.
        if (running.TryGetValue(id, out timerData))
        {
            running.Remove(id);
            StopTimer(timerData);
        }
    }

    public void StopTimer(string timerName)
    {
        // trying to find first task with hieracly the same to search closeset name 
        int sameHierarchyID = -1;
        // trying to find closest task by name 
        int reducedHierarchyID = -1;

        foreach (int taskID in running.Keys)
        {
            RunningTimerData taskData = running[taskID];

            // A match under the current prefix stops the search at once; otherwise the last suffix
            // match seen is kept, and EndsWith is a plain string test, so "Map" also matches
            // "Game/MiniMap".
            if (taskData.FullName == (currentBaseName + timerName))
            {
                sameHierarchyID = taskID;
                break;
            }
            if (taskData.FullName.EndsWith(timerName))
            {
                reducedHierarchyID = taskID;
            }
        }

        // If neither search found a timer, nothing is stopped.
        if (sameHierarchyID != -1)
            StopTimer(sameHierarchyID);
        else if (reducedHierarchyID != -1)
            StopTimer(reducedHierarchyID);
    }

    public void IncreaseLevel(string levelName)
    {
        levels.Add(levelName);
        RefreshCurrentBaseName();
    }

    public void DecreateLevel()
    {
        // Popping with no levels pushed is a no-op.
        if (levels.Count > 0)
        {
            levels.RemoveAt(levels.Count - 1);
            RefreshCurrentBaseName();
        }
    }

    public List<ProfileTimerData> GetFlatData()
    {
        return new List<ProfileTimerData>(data.Values);
    }

    public string GetFlattenDataString(Comparison<ProfileTimerData> compare = null)
    {
        List<ProfileTimerData> flatData = GetFlatData();
        if (compare != null)
        {
            flatData.Sort(compare);
        }

        // The widest full name sets the left-aligned first column, so a width of 14 builds the
        // placeholder "{0, -14}".
        int maxNameLength = 0;
        for (int i = 0; i < flatData.Count; i++)
        {
            if (flatData[i].FullName.Length > maxNameLength)
            {
                maxNameLength = flatData[i].FullName.Length;
            }
        }

        StringBuilder result = new StringBuilder();
        for (int i = 0; i < flatData.Count; i++)
        {
            result.AppendLine(string.Format("{0, -" + maxNameLength + "} {1,-10} {2, -10}  {3}", flatData[i].FullName,
                flatData[i].Sum, flatData[i].Values.Count, flatData[i].GetValuesString()));
        }

        return result.ToString();
    }

    void RefreshCurrentBaseName()
    {
        // The prefix is rebuilt from scratch and ends with "/", so a timer name can be appended
        // directly.
        currentBaseName = name + "/";

        for (int i = 0; i < levels.Count; i++)
        {
            currentBaseName += levels[i] + "/";
        }
    }

    void StopTimer(RunningTimerData timerData)
    {
        ProfileTimerData profData;
        // The first stop for a full name creates its record.
        if (data.ContainsKey(timerData.FullName))
            profData = data[timerData.FullName];
        else
            profData = new ProfileTimerData(timerData.FullName);

        // Elapsed time is the difference between two DateTime.Now readings, converted to seconds
        // as a float.
        profData.AddValue((float) DateTime.Now.Subtract(timerData.StartTime).TotalSeconds);
        data.SetValue(timerData.FullName, profData);
    }
}
