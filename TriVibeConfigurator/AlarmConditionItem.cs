/*
 * Builds a fixed table of 22 alarm conditions. Each condition ties a signal source, a limit level
 * and a type code to one bit of a status mask, a display color and a label. Each
 * AlarmConditionList constructor creates the table fresh. Config.IsAlarmConditionValid and
 * Config.GetLimitValue check each item's source, type and limit against the current alarm
 * settings.
 */
using System.Collections.Generic;
using GalroRa.ElsaviaComSignalProcessing;
using System.Drawing;

namespace TriVibeConfigurator
{
   /// <summary>
   /// One displayable alarm condition: plain data with public fields and no checks, filled by
   /// object initializers in AlarmConditionList.
   /// </summary>
   public class AlarmConditionItem
   {
      /// <summary>
      /// Label for the user; in the table, the words in parentheses mark the High (Alert) and
      /// HighHigh (Danger) levels.
      /// </summary>
      public string Text;
      /// <summary>
      /// Single bit that identifies this condition in a status word. In the table each item owns a
      /// different bit, from 0x1 (bit 0) up to 0x200000 (bit 21), so masks can be tested separately
      /// or ORed together.
      /// </summary>
      public ulong BitMask;
      /// <summary>
      /// Color by level in the table: Brown for Low, DarkOrange for High, Red for HighHigh,
      /// RoyalBlue for the internal fault.
      /// </summary>
      public Color ForeColor;
      public AlarmSource AlarmSrc;
      /// <summary>
      /// Compared for equality with AlarmParam.Type of the same source in
      /// Config.IsAlarmConditionValid; the item is judged invalid when the two differ.
      /// </summary>
      public int AlarmType;
      /// <summary>
      /// Chooses which threshold of the source's AlarmParam applies; NotDefined has no case in
      /// Config's switches, so such an item is judged only by source and type.
      /// </summary>
      public AlarmLimit AlarmLimit;
   }

   internal class AlarmConditionList
   {
      public List<AlarmConditionItem> Items;

      /// <summary>
      /// Builds a new list on every construction, so changing one instance's items does not affect
      /// another's.
      /// </summary>
      public AlarmConditionList()
      {
         // Entries follow bit order: bits 0-8 are acceleration (Low, High, HighHigh for axes 1-3),
         // bits 9-17 the same pattern for velocity, bits 18-20 temperature, and bit 21 the fault.
         // For example, 0x00000040 is bit 6, Axis1 Acceleration HighHigh. A new entry needs an
         // unused bit to keep masks distinct.
         Items = new List<AlarmConditionItem>
         {
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis1,      AlarmLimit = AlarmLimit.Low,      AlarmType = 2, BitMask = 0x00000001, ForeColor = Color.Brown,      Text = "Axis1 Acceleration Low" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis2,      AlarmLimit = AlarmLimit.Low,      AlarmType = 2, BitMask = 0x00000002, ForeColor = Color.Brown,      Text = "Axis2 Acceleration Low" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis3,      AlarmLimit = AlarmLimit.Low,      AlarmType = 2, BitMask = 0x00000004, ForeColor = Color.Brown,      Text = "Axis3 Acceleration Low" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis1,      AlarmLimit = AlarmLimit.High,     AlarmType = 2, BitMask = 0x00000008, ForeColor = Color.DarkOrange, Text = "Axis1 Acceleration High (Alert)" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis2,      AlarmLimit = AlarmLimit.High,     AlarmType = 2, BitMask = 0x00000010, ForeColor = Color.DarkOrange, Text = "Axis2 Acceleration High (Alert)" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis3,      AlarmLimit = AlarmLimit.High,     AlarmType = 2, BitMask = 0x00000020, ForeColor = Color.DarkOrange, Text = "Axis3 Acceleration High (Alert)" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis1,      AlarmLimit = AlarmLimit.HighHigh, AlarmType = 2, BitMask = 0x00000040, ForeColor = Color.Red,        Text = "Axis1 Acceleration HighHigh (Danger)" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis2,      AlarmLimit = AlarmLimit.HighHigh, AlarmType = 2, BitMask = 0x00000080, ForeColor = Color.Red,        Text = "Axis2 Acceleration HighHigh (Danger)" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis3,      AlarmLimit = AlarmLimit.HighHigh, AlarmType = 2, BitMask = 0x00000100, ForeColor = Color.Red,        Text = "Axis3 Acceleration HighHigh (Danger)" },

            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis1,      AlarmLimit = AlarmLimit.Low,      AlarmType = 1, BitMask = 0x00000200, ForeColor = Color.Brown,      Text = "Axis1 Velocity Low" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis2,      AlarmLimit = AlarmLimit.Low,      AlarmType = 1, BitMask = 0x00000400, ForeColor = Color.Brown,      Text = "Axis2 Velocity Low" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis3,      AlarmLimit = AlarmLimit.Low,      AlarmType = 1, BitMask = 0x00000800, ForeColor = Color.Brown,      Text = "Axis3 Velocity Low" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis1,      AlarmLimit = AlarmLimit.High,     AlarmType = 1, BitMask = 0x00001000, ForeColor = Color.DarkOrange, Text = "Axis1 Velocity High (Alert)" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis2,      AlarmLimit = AlarmLimit.High,     AlarmType = 1, BitMask = 0x00002000, ForeColor = Color.DarkOrange, Text = "Axis2 Velocity High (Alert)" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis3,      AlarmLimit = AlarmLimit.High,     AlarmType = 1, BitMask = 0x00004000, ForeColor = Color.DarkOrange, Text = "Axis3 Velocity High (Alert)" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis1,      AlarmLimit = AlarmLimit.HighHigh, AlarmType = 1, BitMask = 0x00008000, ForeColor = Color.Red,        Text = "Axis1 Velocity HighHigh (Danger)" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis2,      AlarmLimit = AlarmLimit.HighHigh, AlarmType = 1, BitMask = 0x00010000, ForeColor = Color.Red,        Text = "Axis2 Velocity HighHigh (Danger)" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Axis3,      AlarmLimit = AlarmLimit.HighHigh, AlarmType = 1, BitMask = 0x00020000, ForeColor = Color.Red,        Text = "Axis3 Velocity HighHigh (Danger)" },

            new AlarmConditionItem {AlarmSrc = AlarmSource.Temperature,AlarmLimit = AlarmLimit.Low,      AlarmType = 4, BitMask = 0x00040000, ForeColor = Color.Brown,      Text = "Temperature Low" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Temperature,AlarmLimit = AlarmLimit.High,     AlarmType = 4, BitMask = 0x00080000, ForeColor = Color.DarkOrange, Text = "Temperature High (Alert)" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.Temperature,AlarmLimit = AlarmLimit.HighHigh, AlarmType = 4, BitMask = 0x00100000, ForeColor = Color.Red,        Text = "Temperature HighHigh (Danger)" },
            new AlarmConditionItem {AlarmSrc = AlarmSource.General,    AlarmLimit = AlarmLimit.NotDefined,AlarmType = 5, BitMask = 0x00200000, ForeColor = Color.RoyalBlue,  Text = "Internal Fault (Faulty Sensor, Switch and/or Cable)" }
         };
      }
   }
}
