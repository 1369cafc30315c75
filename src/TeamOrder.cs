/*
 * Holds one team's batting order as a fixed-size array of player ids plus two counters, with an
 * element-wise copy and a setter that moves a player into a slot by swapping.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// チームのオーダー情報クラス
/// </summary>
public class TeamOrder {
	public int   orderNumber;						// 棒グラフの番号
	public int[] playerIds = new int[GameInfo.MAX_ORDER_MEMBER];			// オーダー
	public int   status;							// オーダーの数に対するオープン済みのオーダーの数

	public TeamOrder() {}

	public void init() {
		orderNumber = 0;
		playerIds   = new int[GameInfo.MAX_ORDER_MEMBER];
		status      = 0;
	}

	public void set( TeamOrder objSrc ) {
		orderNumber = objSrc.orderNumber;
		for ( int i = 0 ; i < GameInfo.MAX_ORDER_MEMBER ; i++ ) {
			playerIds[i] = objSrc.playerIds[i];
		}
		status      = objSrc.status;
	}

	/**
	 * メンバー数を取得します。
	 */
	public int getMemberCount() {
		int count = 0;
		for ( int i = 0 ; i < GameInfo.MAX_ORDER_MEMBER ; i++ ) {
			// Only positive ids count, so a zero slot is empty; for example, slots {5, 0, 7} give
			// 2.
			if ( 0 < playerIds[i] ) {
				count ++ ;
			}
		}

		return count;
	}

	/**
	 * 指定位置のオーダーにメンバーを設定します
	 */
	public void setOrder ( int pos , int playerId ) {
		if ( pos < 0 || playerIds.Length <= pos ) {
			// 有効な範囲内か確認
			return;
		}

		// 交換処理（スワップ）
		int tmp = playerIds[pos];
		// If the id already sits in another slot, that slot takes the old occupant of pos, so
		// moving player 7 from slot 2 into slot 0, which holds 5, leaves 5 in slot 2.
		for ( int i = 0 ; i < playerIds.Length ; i++ ) {
			if ( playerIds[i] == playerId && i != pos ) {
				playerIds[i] = tmp;
				break;
			}
		}

		// 指定位置にメンバーを設定する
		playerIds[pos] = playerId;
	}
}
