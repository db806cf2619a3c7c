/*
 * Returns the first setting in the sequence whose runtime class name equals the given name,
 * ignoring case, or null when none matches or the sequence is empty.
 */
using System;
using System.Collections.Generic;

namespace TalsaVio.Settings.Gateway
{
    public static class GatewayExtensions
    {
        public static IGatewaySetting FindGatewaySetting(this IEnumerable<IGatewaySetting> fGatewaySettings, string setting)
        {
            foreach (var gatewaySetting in fGatewaySettings)
                if (gatewaySetting.GetClassName.Equals(setting, StringComparison.OrdinalIgnoreCase))
                    return gatewaySetting;

            return null;


        }
    }
}
