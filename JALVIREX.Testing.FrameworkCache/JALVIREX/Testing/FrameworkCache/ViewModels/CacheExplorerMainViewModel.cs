using System;
using System.Windows.Input;
using Autodesk.PresentationCore.ComponentModel;
using JALVIREX.Client.SDK;
using JALVIREX.PresentationFramework;
using JALVIREX.Testing.FrameworkCache.Models;

namespace JALVIREX.Testing.FrameworkCache.ViewModels
{
    /// <summary>
    /// Shows whether the framework cache is on, for the host the harness is connected to, and
    /// turns it on or off.
    /// </summary>
    public class CacheExplorerMainViewModel : ViewModelBase
    {
        private readonly IJalvirexApi m_JalvirexApi;

        public CacheExplorerMainViewModel(IJalvirexApi jalvirexApi, CacheControlData cacheControlData)
        {
            m_JalvirexApi = jalvirexApi;
            CacheControlData = cacheControlData;
            RefreshCommand = new RelayCommand(OnRefresh);
            ToggleCacheCommand = new RelayCommand(OnToggleCache);
            OnRefresh(null);
        }

        public CacheControlData CacheControlData { get; }

        public ICommand RefreshCommand { get; }

        public ICommand ToggleCacheCommand { get; }

        private void OnRefresh(object param)
        {
            try
            {
                CacheControlData.SetCacheEnable(m_JalvirexApi.FrameworkApi.IsCacheEnabled());
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        }

        private void OnToggleCache(object param)
        {
            try
            {
                if (m_JalvirexApi.FrameworkApi.IsCacheEnabled())
                {
                    m_JalvirexApi.FrameworkApi.DisableCache();
                }
                else
                {
                    m_JalvirexApi.FrameworkApi.EnableCache();
                }

                OnRefresh(null);
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        }
    }
}
