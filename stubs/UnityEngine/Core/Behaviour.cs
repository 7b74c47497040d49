// Stand-in for Unity's Behaviour: a component that can be enabled and disabled, with its lifecycle state.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledField = true;

        // Lifecycle state kept by the engine: Awake sent, OnEnable sent (and no OnDisable since), Start sent,
        // and waiting in the deferred list (scene build or Instantiate).
        internal bool awoken;
        internal bool enableSent;
        internal bool started;
        internal bool queued;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                Engine.Refresh(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && !destroyed && owner.activeInHierarchy && !owner.IsAsset; }
        }
    }
}
