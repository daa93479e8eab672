/*
 * Stores app settings as key/value pairs in the registry named "default_registry", which is
 * resolved through IRegistryProvider on first use. Each property leaves the key out, so
 * CallerMemberName makes the property's own name the key, e.g. "SlideshowImagesSyncDate".
 */
using System.Runtime.CompilerServices;
using System;

using XFramework.Core.Services;

namespace Milerel.ZalvoTo.Mobile.Core
{

    public static class Settings
    {
        private static IRegistry _registry;

        public static DateTime SlideshowImagesSyncDate
        {
            get { return GetSettingValue<DateTime>(); }
            // The named argument skips the key parameter, so CallerMemberName still fills it in.
            set { SetSettingValue(value: value); }
        }

        public static string Todo
        {
            get { return GetSettingValue<string>(); }
            set { SetSettingValue(value: value); }
        }

        public static IRegistry Registry { get { return _registry ?? (_registry = Injector.Resolve<IRegistryProvider>().GetRegistry("default_registry")); } }
        static T GetSettingValue<T>([CallerMemberName]string key = null, T defaultValue = default(T))
        {
            if (!string.IsNullOrWhiteSpace(key))
            {
                return Registry.Read(key, defaultValue);
            }
            return defaultValue;
        }

        static void SetSettingValue<T>([CallerMemberName]string key = null, T value = default(T))
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return;
            }
            // Each write goes through its own Prepare, Put and Commit sequence.
            Registry.Prepare();

            Registry.Put(key, value);

            Registry.Commit();
        }

        public static void Clear()
        {
            Registry.Clear();
        }
    }
}
