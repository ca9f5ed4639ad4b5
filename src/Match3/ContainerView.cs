/*
 * Updates a cell's visuals from its ContainerModel through the ContainerController's drop and
 * obstacle controllers. SetModel must be called before UpdateView. With obstacles present it
 * decides whether the drop is shown, frozen or idling, and which obstacle animations run. With
 * only a drop it shows the drop idling. With neither it changes nothing.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class ContainerView : MonoBehaviour
    {
        public ContainerModel model;
        public ContainerController controller;

        public void SetModel (ContainerModel model, ContainerController controller)
        {
            this.model = model;
            this.controller = controller;
        }

        public void UpdateView()
        {
            if (this.model.HasObstacle())
            {
                ObstacleModel priorObstacleModel = this.model.GetPriorObstacle();

                if (this.model.HasDrop())
                {
                    this.controller.dropController.gameObject.SetActive(true);

                    // A single obstacle with hideDrop is enough to hide the drop.
                    bool hideDrop = false;
                    foreach (ObstacleModel obstacleModel in this.model.obstacles)
                    {
                        if (obstacleModel.hideDrop)
                        { 
                            hideDrop = true;
                            break;
                        }
                    }

                    // Set when any obstacle halts the drop animation, so the idle restart further
                    // down is skipped.
                    bool dropAnimFreezed = false;
                    if (this.controller.dropController.gameObject.activeSelf)
                    {
                        foreach (ObstacleModel obstacleModel in this.model.obstacles)
                        {
                            if (obstacleModel.haltDropAnimation)
                            {
                                this.controller.dropController.FreezeAnimation();
                                dropAnimFreezed = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        this.controller.dropController.ContinueIdle();
                    }

                
                    // A hidden drop is cleared before being deactivated.
                    if (hideDrop)
                    {
                        this.controller.dropController.Clear();
                        this.controller.dropController.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.controller.dropController.gameObject.SetActive(true);
                        // Resume idling only if no obstacle froze the drop, so a freeze from above
                        // is not undone.
                        if (!dropAnimFreezed)
                        {
                            this.controller.dropController.ContinueIdle();
                        }
                    }
                }

                // Only obstacles that pause when not on top, and that have a controller, are
                // touched. The top-priority one idles, the rest freeze, e.g. ice over a crate
                // leaves only the ice animating if both carry the flag.
                foreach (ObstacleModel obstacleModel in this.model.obstacles)
                {
                    if (obstacleModel.haltAnimationWhenNotPrior && this.controller.obstacleControllers.ContainsKey(obstacleModel))
                    {
                        if (obstacleModel != priorObstacleModel)
                        {
                            this.controller.obstacleControllers[obstacleModel].FreezeAnimation();
                        }
                        else
                        {
                            this.controller.obstacleControllers[obstacleModel].ContinueIdle();
                        }
                    }
                }
            }
            else if(this.model.HasDrop())
            {
                this.controller.dropController.gameObject.SetActive(true);
                this.controller.dropController.ContinueIdle();
            }
        }
    }
}
