namespace Toolkit
{
    /// <summary>
    /// Looks settings up in the PairFile table: the entry labelled with a path becomes a
    /// ProfileStore whose Account is the path and whose Secret is the entry's key material.
    /// </summary>
    public static class SettingStore
    {
        public static ProfileStore FindSetting(string path)
        {
            KeyExchange entry = PairFile.FindEntry(path);
            if (entry == null)
            {
                return null;
            }
            ProfileStore setting = new ProfileStore();
            setting.Account = entry.Label;
            setting.Secret = entry.KeyMaterial;
            return setting;
        }
    }
}
