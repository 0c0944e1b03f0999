/*
 * Compares strings in natural order, so "file9" comes before "FILE10". Runs of digits are compared
 * by their numeric value and all other characters one at a time, ignoring case. The same logic
 * serves both IComparer and IComparer<string>.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GalroRa.WinMLib.Comparers
{
    /// <summary>
    /// Natural order of strings: runs of digits compare by value, so COM2 sorts before COM10.
    /// </summary>
    public class NumericComparer : IComparer, IComparer<string>
    {
        public int Compare(object x, object y)
        {
            // Objects that are not strings become null and fall through to the ordinal ordering of
            // nulls.
            return Compare(x as string, y as string);
        }

        public int Compare(string x, string y)
        {
            // Ordinal comparison sorts null before any string, and two nulls count as equal.
            if (x == null || y == null)
                return string.CompareOrdinal(x, y);

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are dropped, so "007" equals "7", and a run made only of zeros
                    // becomes empty.
                    string nx = x.Substring(si, i - si).TrimStart('0');
                    string ny = y.Substring(sj, j - sj).TrimStart('0');
                    // Once leading zeros are gone, the longer run is the larger number, so nothing
                    // is parsed and long runs cannot overflow. For "100" against "99", the lengths
                    // 3 and 2 decide.
                    if (nx.Length != ny.Length)
                        return nx.Length.CompareTo(ny.Length);
                    int c = string.CompareOrdinal(nx, ny);
                    if (c != 0)
                        return c;
                }
                else
                {
                    int c = string.Compare(x[i].ToString(), y[j].ToString(), StringComparison.OrdinalIgnoreCase);
                    if (c != 0)
                        return c;
                    i++;
                    j++;
                }
            }
            // When one string runs out first, the one with characters left over sorts later. Equal
            // leftovers return 0, even if digit runs differed only in leading zeros.
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
