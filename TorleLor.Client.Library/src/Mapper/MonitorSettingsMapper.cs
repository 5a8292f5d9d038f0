/*
 * Maps monitor settings to their transfer object and back. Each side's constructor takes its five
 * values in a different order, so every argument must line up with the position of the matching
 * parameter in that constructor.
 */
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Mapper
{
    public static class MonitorSettingsMapper
    {
        public static PropertyMonitorSettingDto ToDto(this MonitorSettings settings)
        {
            return new(settings.MonitorPropertyChanged, settings.MonitorTimeBased, settings.TimeBasedResolution, settings.MonitorInterval, settings.MonitorSimulationResult);
        }

        public static MonitorSettings ToSettings(this PropertyMonitorSettingDto dto)
        {
            return new(dto.MonitorInterval, dto.MonitorTimeBased, dto.MonitorPropertyChanged, dto.MonitorSimulationResult, dto.TimeBasedResolution);
        }
    }
}
