// Stand-in for the batch data source wrapper: answers from a plain text data file, read afresh
// at each call. The file is named by OVERVIEW_DATA_FILE, else batchdata.txt beside this assembly.
// Lines: "COMMONBLOCK 1|0", "SERVER 1|0", "GROUP <no> <comment>", "ROW <no> <train> <cell>|<cell>...";
// lines starting with '#' are comments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Wrapper.PGen
{
    public static class PGenData
    {
        public static string DataFile
        {
            get
            {
                return Environment.GetEnvironmentVariable("OVERVIEW_DATA_FILE") ??
                       Path.Combine(AppContext.BaseDirectory, "batchdata.txt");
            }
        }

        /// <summary>The numbers of the recipe groups, in the order of the file.</summary>
        public static byte[] GetRecipeGroupNumbers()
        {
            return Records("GROUP", 3).Select(r => byte.Parse(r[1])).ToArray();
        }

        /// <summary>The comment of a recipe group, or null when the group is not defined.</summary>
        public static string GetRecipeGroupComment(int groupNo)
        {
            return Records("GROUP", 3).Where(r => int.Parse(r[1]) == groupNo)
                                      .Select(r => r.Length > 2 ? r[2] : string.Empty).FirstOrDefault();
        }

        public static bool IsCommonBlockDownloaded()
        {
            return Flag("COMMONBLOCK");
        }

        public static bool IsServerAlive()
        {
            return Flag("SERVER");
        }

        /// <summary>The rows of a recipe group: each one its train name, then its cells.</summary>
        public static List<string[]> GetRecipeGroupRows(int groupNo)
        {
            return Records("ROW", 4).Where(r => int.Parse(r[1]) == groupNo)
                                    .Select(r => new[] { r[2] }.Concat(r.Length > 3 ? r[3].Split('|') : new string[0]).ToArray())
                                    .ToList();
        }

        private static bool Flag(string name)
        {
            return Records(name, 2).Any(r => r.Length > 1 && r[1] == "1");
        }

        private static IEnumerable<string[]> Records(string kind, int fields)
        {
            return File.ReadAllLines(DataFile)
                       .Select(line => line.Trim().Split(new[] { ' ' }, fields, StringSplitOptions.RemoveEmptyEntries))
                       .Where(r => r.Length > 0 && r[0] == kind);
        }
    }
}
