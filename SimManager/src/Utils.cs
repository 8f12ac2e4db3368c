/*
 * File helpers of the batch run manager: deleting files, the application folder (where the
 * helper programs SimResultsMerge.exe, SimulatorManager.exe and the GUI module are looked
 * for) and putting a simulator results file (JRF) into the order the results readers expect.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SimManager
{
  public static class Utils
  {
    /// <summary>
    /// Deletes the file; a missing file is no error.
    /// </summary>
    public static void DeleteFile(string strPath)
    {
      if (File.Exists(strPath))
        File.Delete(strPath);
    }

    /// <summary>
    /// The folder the program was started from, without a trailing separator.
    /// </summary>
    public static string GetApplicationDirectory()
    {
      return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
    }

    /// <summary>
    /// Rewrites the JRF in place with its lines grouped by section (the right-aligned number in
    /// the first four characters): section 96 first, the others in ascending order, 150 last.
    /// Lines keep their order within a section. Blank lines, lines without a section number and
    /// sections 34, 42, 62, 95 and 108 are dropped.
    /// </summary>
    public static void ReOrderJRFGuiRFileOrder(string strJRFPath)
    {
      SortedDictionary<int, List<string>> sections = new SortedDictionary<int, List<string>>();
      foreach (string strLine in File.ReadAllLines(strJRFPath))
      {
        int nSection;
        if (strLine.Length >= 4 && int.TryParse(strLine.Substring(0, 4).Trim(), out nSection))
        {
          if (!sections.ContainsKey(nSection))
            sections[nSection] = new List<string>();
          sections[nSection].Add(strLine);
        }
      }

      List<int> listDropped = new List<int> { 34, 42, 62, 95, 108 };
      List<string> listOrdered = new List<string>();
      if (sections.ContainsKey(96))
        listOrdered.AddRange(sections[96]);
      foreach (var section in sections)
      {
        if (section.Key != 96 && section.Key != 150 && !listDropped.Contains(section.Key))
          listOrdered.AddRange(section.Value);
      }
      if (sections.ContainsKey(150))
        listOrdered.AddRange(sections[150]);
      File.WriteAllLines(strJRFPath, listOrdered);
    }
  }
}
