/*
 * Update settings contract: channel type and path are read-only, while the prompt flag and
 * last-check time can be written.
 */
using BrasaZa.Wpf.Update.Models;
using System;

namespace BrasaZa.Wpf.Update.Interfaces
{
    public interface IUpdateSettings
    {
        UpdateChannelType UpdateChannel { get; }
        string UpdateChannelPath { get; }
        bool PromptForUpdates { get; set; }
        DateTime LastUpdateCheck { get; set; }
    }
}
