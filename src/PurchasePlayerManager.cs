/*
 * Buys the player selected on a member list and records the result locally. BuyPlayer chooses a
 * purchase type from the player's prices. If the user holds enough megaphones, it shows a
 * confirmation; its callback starts PurchasePlayerProcess, which sends the purchase request,
 * reloads all team members and then refreshes the panels. The selected player id and purchase type
 * wait in fields between the dialog and the callback, and are reset to zero after the process.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メンバー選択から選手を購入する処理を実行するコントローラ。
/// </summary>
public class PurchasePlayerManager : MonoBehaviour {

    /// <summary>
    /// Taken from the same GameObject in Start. It supplies the selected player id, the list mode,
    /// the GameInfo instance and the panel refresh coroutine.
    /// </summary>
    private TeamMemberAcquirer teamMemberAcq;

    /// <summary>
    /// Copied from teamMemberAcq in BuyPlayer and read later by the coroutine, because the
    /// confirmation callback only receives the dialog result.
    /// </summary>
    private int selectedPlayerId;

    /// <summary>
    /// 1 is chosen from the megaphone price and 2 from the trophy price; 0 means not decided. The
    /// value is sent to the server as purchase_type.
    /// </summary>
    private int buyType;

    /// <summary>
    /// 初期化処理。
    /// </summary>
    void Start () {
        this.selectedPlayerId = 0;
        this.buyType = 0;

        this.teamMemberAcq = this.gameObject.GetComponent<TeamMemberAcquirer>(); 
    }

    /// <summary>
    /// 選手購入処理。
    /// </summary>
    public void BuyPlayer() {

        this.selectedPlayerId = this.teamMemberAcq.selectedPlayerId;

        if (null != this.teamMemberAcq) {
            if (this.selectedPlayerId > 0) {

                // 購入選手購入処理
                if (this.teamMemberAcq.modePlayerList == 2 || this.teamMemberAcq.modePlayerList == 0) {
                    // Only list modes 0 and 2 allow a purchase. The megaphone price wins when both
                    // prices are set, so a player priced 3 megaphones and 5 trophies gets type 1.
                    Player plObj = this.teamMemberAcq.giObj.mPlayers[this.teamMemberAcq.selectedPlayerId];

                    // 購入タイプを仮で決定
                    if (1 <= plObj.priceMegaphone) {
                        this.buyType = 1;
                    } else if (1 <= plObj.priceTrophy) {
                        this.buyType = 2;
                    }

                    if (0 == this.buyType) {
                        return;
                    }

                    LocalData ldObj = this.teamMemberAcq.giObj.localData;
                    MessageBox msgBox = MessageBox.getMsgBox();

                    // メガホン
                    if (1 == this.buyType) {
                        // With 120 megaphones and a price of 100, the confirmation appears. With
                        // 80, the BuyMegaphone scene is loaded additively over the current one
                        // instead.
                        if (ldObj.megaphone >= plObj.priceMegaphone) {
                            msgBox.displayMsgBoxWithCancel("選手を購入しますか？", this.BuyPlayerCallback);
                        } else {
                            Debug.Log("メガホン不足");
                            Application.LoadLevelAdditive("BuyMegaphone");
                        }
                    // クーポン
                    } else if (2 == this.buyType) {
                    }
                }
            }
        }
    }

    /// <summary>
    /// 選手購入処理のコールバック。
    /// </summary>
    /// <param name="result">Result.</param>
    public void BuyPlayerCallback(int result) {
        if (1 == result) {
            this.StartCoroutine(this.PurchasePlayerProcess());
        }
    }

    /// <summary>
    /// 選手購入処理。
    /// </summary>
    /// <returns>The player process.</returns>
    private IEnumerator PurchasePlayerProcess() {

        // 選手購入処理
        yield return this.StartCoroutine(this.PurchasePlayerData(this.selectedPlayerId));

        // 画面情報更新
        yield return this.StartCoroutine(this.teamMemberAcq.giObj.getAllTeamMembers());

        // 各種パネル更新
        this.StartCoroutine(this.teamMemberAcq.PurchasePlayerEnd());

        // These fields are reset as soon as PurchasePlayerEnd is started, not after it ends, since
        // that coroutine is not awaited.
        this.selectedPlayerId = 0;
        this.buyType = 0;
    }


    /// <summary>
    /// 選手情報許容処理。
    /// </summary>
    /// <returns>The player data.</returns>
    /// <param name="playerId">Player identifier.</param>
    public IEnumerator PurchasePlayerData(int playerId) {

        // ゲームオブジェクトを取得する
        GameInfo giObj = this.teamMemberAcq.giObj;
        RequestClass rcObj = RequestClass.getRequestClass();
        MessageBox msgBox = MessageBox.getMsgBox();
        // Both objects are required; without either, an error dialog is shown and no request is
        // sent.
        if(null == giObj || null == rcObj) {
            msgBox.displayMsgBox("ゲームの状態が正しくありません。処理に失敗しました。", null);
            yield break;
        }

        if (null != giObj) {
            if (playerId > 0) {
                string stUserId = giObj.localData.userId.ToString();
                string stPlayerId = playerId.ToString();
                string stBuyType = this.buyType.ToString();

                string urlPath = "tigers/if.php?action=buyPlayer";
                // Every value is sent as a JSON string. For example, user 42, player 7 and type 1
                // give {"user_id":"42", "player_id":"7", "purchase_type":"1"}.
                string paramJson = 
                    "{\"user_id\":\"" 
                    + stUserId 
                    + "\", \"player_id\":\"" 
                    + stPlayerId 
                    + "\", \"purchase_type\":\"" 
                    + stBuyType 
                    + "\"}";
                rcObj.clearResult();
                yield return StartCoroutine(rcObj.serverRequest(urlPath, paramJson, string.Empty, string.Empty, true, false));

                string getMemberJson = rcObj.getResult();

                // 取得したメンバー情報が取得できなかったらエラー
                string errmsg = string.Empty;
                // A server-side failure (result 0) and a response that cannot be parsed both end
                // in the catch. In either case the exception message is shown instead of running
                // the success path.
                try {
                    LitJson.JsonData resData = LitJson.JsonMapper.ToObject(getMemberJson);
                    if((int)resData["result"] == 0) {
                        throw new Exception((string)resData["errmsg"]);
                    }
                } catch (Exception ex) {
                    errmsg = ex.Message;
                }
                if (0 < errmsg.Length) {
                    msgBox.displayMsgBox(errmsg, null);
                } else {
                    // ローカルにメンバーの情報を保存する
                    LitJson.JsonData memberJson = LitJson.JsonMapper.ToObject(getMemberJson);
                    // The response is parsed a second time and its player object becomes a new
                    // member. isMember is then set in both the full player table and the member
                    // table under the returned player id.
                    Player playerData = new Player();
                    playerData.setDBData(memberJson["player"], false);
                    giObj.addMember(playerData);

                    giObj.mPlayers[playerData.playerId].isMember = true;
                    giObj.members[playerData.playerId].isMember = true;

                    giObj.updateMegaphone();
                    giObj.updateLife();
                    msgBox.displayMsgBox("選手を購入しました。", null);
                }
            }
        }

        yield return new WaitForSeconds(0);
    }
}
