/*
 * Binds one end of a board portal to its PortalModel and visuals. SetModel stores the model, sets
 * the animator's IsIn flag and switches PortalView to its in or out object; PlayInAction and
 * PlayOutAction spawn the matching particle prefab at the portal's position through TrashMan.
 */
namespace Match3
{
    using UnityEngine;

    public class PortalController : MonoBehaviour
    {
        public PortalView portalView;
        public PortalModel portalModel;

        public Animator animator;

        public GameObject portalInParticlesPrefab;
        public GameObject portalOutParticlesPrefab;

        public void SetModel(PortalModel portalModel, bool isIn)
        {
            this.portalModel = portalModel;
            // The same isIn value drives both the animator parameter and the view choice below.
            animator.SetBool("IsIn", isIn);

            if (isIn)
            {
                portalView.SetInView();
            }
            else
            {
                portalView.SetOutView();
            }
        }

        public void PlayInAction()
        {
            TrashMan.spawn(portalInParticlesPrefab, transform.position, Quaternion.identity);
        }

        public void PlayOutAction()
        {
            TrashMan.spawn(portalOutParticlesPrefab, transform.position, Quaternion.identity);
        }
    }
}
