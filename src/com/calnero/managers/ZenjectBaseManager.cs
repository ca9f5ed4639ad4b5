using System.Collections;

namespace com.calnero.managers
{
    /// <summary>
    /// A BaseManager created and injected by Zenject; its saved state goes through LoadData and
    /// SaveData, and Save writes it.
    /// </summary>
    public abstract class ZenjectBaseManager<T> : BaseManager<T> where T : ZenjectBaseManager<T>
    {
        protected virtual void LoadData()
        {
        }

        protected virtual void SaveData(bool isImmediate = false)
        {
        }

        protected sealed override void LoadFluxData()
        {
            LoadData();
        }

        protected sealed override void SaveFluxData(bool isImmediate)
        {
            SaveData(isImmediate);
        }
    }
}
