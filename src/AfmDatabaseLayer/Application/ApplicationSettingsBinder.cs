/*
 * Resolves serialized assembly and type names to concrete types during deserialization. For two
 * specific assembly names it returns ProxySettings, ProxyProtocol or ControlsTheme directly from
 * the types compiled into this program. Any other name pair goes to Type.GetType on the combined
 * assembly-qualified string.
 */
using DSUtilities.Controls;
using DSUtilities.Controls.Themes;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace AfmDatabaseLayer
{
    public sealed class ApplicationSettingsBinder : SerializationBinder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Type BindToType(string assemblyName, string typeName)
        {
            #region DSUtilities

            if (assemblyName == "DSUtilities, Version=1.0.0.0, Culture=neutral, PublicKeyToken=54a933b922e78588")
            {
                if (typeName == "DSUtilities.Controls.ProxySettings")
                {
                    return typeof(ProxySettings);
                }

                if (typeName == "DSUtilities.Controls.ProxyProtocol")
                {
                    return typeof(ProxyProtocol);
                }
            }

            #endregion

            #region DSUtilities.Controls.Themes

            if (assemblyName == "DSUtilities.Controls.Themes, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
            {
                if (typeName == "DSUtilities.Controls.Themes.ControlsTheme")
                {
                    return typeof(ControlsTheme);
                }

                // The proxy type names are accepted under this assembly name as well, so data
                // recorded under either assembly identity binds to the same current types.
                if (typeName == "DSUtilities.Controls.ProxySettings")
                {
                    return typeof(ProxySettings);
                }

                if (typeName == "DSUtilities.Controls.ProxyProtocol")
                {
                    return typeof(ProxyProtocol);
                }
            }

            #endregion

            // This is the fallback for every unmatched pair, for example "Foo.Bar, SomeAssembly".
            // This overload of Type.GetType returns null rather than throwing when the type cannot
            // be found.
            return Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
        }
    }
}
