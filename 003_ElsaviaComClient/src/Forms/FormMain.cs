#define CONTEC_NOT_SET
#define MODBUS_CLIENT_SHOW

using GalroRa.ElsaviaComDevice;
using GalroRa.ElsaviaComClient.Configuration;
using System.Windows.Forms;
using Modbus;
using ModbusClient;
using GalroRa.ElsaviaComClient.Helpers;
using GalroRa.ElsaviaComCommon.Helpers;

namespace GalroRa.ElsaviaComClient.Forms
{
    public partial class FormMain : Form
    {
        private class AlgoAnalyzeChartInfo // Расширенная инфо для графиков алгоритмов
        {
            public AlgoChartType ChartType;
            public int PositionIndex;   // Идентификатор сигнала
        }
    }
}
