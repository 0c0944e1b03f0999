/*
 * Contract for a view that loads its controls from a SensorConfig, writes edits back into one, and
 * reports validation errors as messages.
 */
using System.Collections.Generic;
using ElsaviaRs485Configurator.Models;

namespace ElsaviaRs485Configurator.Views
{
    interface IAlarmCfgPanel
    {
        void Initialize(SensorConfig cfg);
        void UpdateControls(SensorConfig cfg);
        SensorConfig UpdateSensorConfig(SensorConfig cfg);
        (bool IsValid, List<string> errs) IsDataValid();
    }
}
