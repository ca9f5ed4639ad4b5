/*
 * One clickable row in the server level list. Init labels it with the level's number, owner and
 * id, and a click hands the row back to its ServerLoadPanel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Match3Editor
{
    public class ServerLevelItem : MonoBehaviour, IPointerClickHandler
    {
        public ServerLoadPanel ServerLoadPanel;
        public Text Text;
        public Level Data;

        public ServerLevelItem Init(Level data, ServerLoadPanel serverLoadPanel)
        {
            ServerLoadPanel = serverLoadPanel;
            Data = data;
            Text.text = string.Format("Level:{0} (by: {1}) (panelId: {2})", data.levelNo, data.owner, data.id);
            // The object is named after the level number; Init returns this so calls can be
            // chained.
            gameObject.name = string.Empty + data.levelNo;

            return this;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ServerLoadPanel.OnClickItem(this);
        }
    }
}
