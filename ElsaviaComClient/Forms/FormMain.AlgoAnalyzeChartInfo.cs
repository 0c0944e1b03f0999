/*
 * Adds to the main form a private nested holder pairing a chart type with a position index.
 */
#define CONTEC_NOT_SET
#define MODBUS_CLIENT_SHOW

using GalroRa.ElsaviaComDevice;
using GalroRa.ElsaviaComClient.Configuration;
using System.Windows.Forms;
using GalroRa.Modbus;
using GalroRa.ElsaviaComClient.Helpers;

namespace GalroRa.ElsaviaComClient.Forms
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Plain public fields with no logic; both keep default values until set.
        /// </summary>
        private class AlgoAnalyzeChartInfo // Расширенная инфо для графиков алгоритмов
        {
            public AlgoChartType ChartType;
            public int PositionIndex;   // Идентификатор сигнала
        }
    }
}
