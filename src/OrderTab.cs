/*
 * Tab button for editing one team order: it takes the order number from its own object name and
 * forwards it to the ButtonController.
 */
using UnityEngine;

public class OrderTab : MonoBehaviour {
    GameInfo giObj;
	
    void Start () {
	
	}

    void Update () {

    }

    public void selectOrder() {
        if (null == giObj) {
            giObj = GameInfo.getGameInfo();
        }

        // The first digit in the name is the order id, e.g. "Tab3" gives 3; a name with no digit
        // makes int.Parse throw.
        string tabCounter = System.Text.RegularExpressions.Regex.Match(this.name, "[0-9]").ToString();
        int orderId = int.Parse(tabCounter);

        // Orders above the player's orderMax are ignored.
        if (giObj.localData.orderMax < orderId) {
            return;
        }
        
        GameObject goBtnController = GameObject.Find("ButtonController").gameObject;
        goBtnController.SendMessage("ButtonEditTeamOrder", orderId);
    }
}
