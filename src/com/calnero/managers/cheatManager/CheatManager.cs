using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Zenject;

namespace com.calnero.managers.cheatManager
{
    /// <summary>
    /// Finds every BaseCheat class of the game, creates one of each and lists them by name for the
    /// cheat popup. A cheat gets its [Inject] fields from the container of the scene it is used in
    /// (InjectCheat), since many cheats work on scene objects. Cheats are allowed in development
    /// builds; the CALNERO_CHEATS setting ("0" or "1") overrides that.
    /// </summary>
    public class CheatManager : ZenjectBaseManager<CheatManager>
    {
        public const string CheatSetting = "CALNERO_CHEATS";

        [Inject] private DiContainer _container;

        private readonly List<BaseCheat> _cheats = new List<BaseCheat>();

        protected override bool IsUseAssetLoader
        {
            get { return false; }
        }

        protected override IEnumerator InitializeManager()
        {
            Type[] types;
            try
            {
                types = typeof(BaseCheat).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            var cheatTypes = types
                .Where(t => typeof(BaseCheat).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(t => t.Name, StringComparer.Ordinal);
            foreach (var type in cheatTypes)
            {
                _cheats.Add((BaseCheat)Activator.CreateInstance(type));
            }
            SetManagerReady();
            yield break;
        }

        public bool CanCheat()
        {
            var setting = Environment.GetEnvironmentVariable(CheatSetting);
            if (!string.IsNullOrEmpty(setting))
            {
                return setting == "1" || setting.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            return Debug.isDebugBuild;
        }

        /// <summary>
        /// Fills the cheat's [Inject] fields from the given container (else the project's); false
        /// when something it needs is not bound there.
        /// </summary>
        public bool InjectCheat(BaseCheat cheat, DiContainer container)
        {
            try
            {
                (container ?? _container).Inject(cheat);
                return true;
            }
            catch (ZenjectException e)
            {
                Debug.LogError(cheat.GetCheatName() + " cannot run here: " + e.Message);
                return false;
            }
        }

        public List<BaseCheat> GetCheatList()
        {
            return new List<BaseCheat>(_cheats);
        }
    }
}
