/*
 * Tracks up to three pointer slots and turns touches, or the left mouse button on slot 0 when no
 * touch has been seen, into a per-slot state of none, pressing, tap, long press or flick. Check
 * drives it and is meant to run once per frame, since it advances press timers with
 * Time.deltaTime. It hands each slot to onTouch, moveTouch or offTouch by input phase, and to
 * operationDestroy once the input is gone. The three handlers record a screen position, a world
 * position and the raycast target for the slot in parallel static arrays. A released slot keeps
 * its tap or flick result only until the next Check, which clears it.
 */
using UnityEngine;

public class Operation
{
    /// <summary>
    /// Slot states stored in onOperation. A press starts at OPERATION and becomes LONG_PRESS after
    /// longPressTime in Check. Any move, or for the mouse a release away from the press point, sets
    /// FLICK. A release while still OPERATION gives TAP.
    /// </summary>
    public const int NO_OPERATION = 0;
    public const int OPERATION = 1;
    public const int TAP = 2;
    public const int LONG_PRESS = 3;
    public const int FLICK = 4;

    /// <summary>
    /// Display labels indexed by the state constants, so onOpeList[onOperation[i]] gives a slot's
    /// label; unlike the state arrays, this is an instance field.
    /// </summary>
    public string[] onOpeList = { "無操作", "操作中", "タップ", "長押し", "フリック" };

    //クリックの有効面からカメラの位置までの距離
    public static float MeasurementPoint = -5.963f;

    //タップフラグ
    public static int[] onOperation = new int[3];
    //長押し判定用マウス押下時間
    public static bool[] onTouchFlg = new bool[3];
    /// <summary>
    /// Seconds a slot has spent in OPERATION; Check compares it with longPressTime, and onTouch and
    /// operationDestroy reset it to 0.
    /// </summary>
    public static float[] onTime = new float[3];

    //オブジェクト
    public static GameObject[] onObj = new GameObject[3];
    /// <summary>
    /// The three object arrays hold the target picked at press, drag and release for each slot; the
    /// Name arrays below mirror them as strings and hold empty strings when the raycast hits
    /// nothing.
    /// </summary>
    public static GameObject[] moveObj = new GameObject[3];
    public static GameObject[] offObj = new GameObject[3];

    public static string[] onObjName = new string[3];
    public static string[] moveObjName = new string[3];
    public static string[] offObjName = new string[3];

    //ワールド座標
    public static Vector3[] onPos = new Vector3[3];
    /// <summary>
    /// World positions come from ScreenToWorldPoint, using the depth that Check writes into z.
    /// </summary>
    public static Vector3[] movePos = new Vector3[3];
    public static Vector3[] offPos = new Vector3[3];

    //スクリーン座標
    public static Vector3[] onSPos = new Vector3[3];
    public static Vector3[] moveSPos = new Vector3[3];
    public static Vector3[] offSPos = new Vector3[3];

    //長押し判定
    private static float longPressTime = 1.0f;

    //タッチフラグ
    private static bool isTouch = false;

    //カメラの位置
    public static Vector3 cameraPos = new Vector3();
    //タッチポジション
    private static Vector3 clickPos = new Vector3();

    /// <summary>
    /// Sets the plane depth used by every later world conversion and refreshes the cached camera
    /// position; with no main camera the old cameraPos is kept.
    /// </summary>
    public static void setMeasurementPoint(float pos)
    {
        MeasurementPoint = pos;
        if (Camera.main)
        {            
            cameraPos = Camera.main.transform.position;
        }

    }

    //タップの判定
    public static void Check()
    {
        //ロングプレス判定
        for (int i = 0; i < Operation.onOperation.Length; i++)
        {
            // Long-press pass: each slot still in OPERATION gains this frame's time and becomes
            // LONG_PRESS once the total is strictly above longPressTime (1.0). TAP, FLICK and
            // LONG_PRESS slots are skipped, so a press that has moved never turns into a long
            // press.
            if (Operation.onOperation[i] == OPERATION)
            {
                Operation.onTime[i] += Time.deltaTime;

                if (Operation.onTime[i] > longPressTime)
                {
                    Operation.onOperation[i] = LONG_PRESS;
                }
            }
        }

        //マルチタッチデバイスでなくてもタッチ処理が呼ばれているかを判定しても良い
        if (Input.touchCount > 0 || isTouch == true)
        {
            // Once any touch has begun, isTouch stays true because nothing in this class sets it
            // back, so later frames keep using this branch even with zero touches. Slots follow
            // the index i of Input.GetTouch(i), not a finger id.
            for (int i = 0; i < Operation.onOperation.Length; i++)
            {
                if (Camera.main)
                {
                    cameraPos = Camera.main.transform.position;
                }

                if (i < Input.touchCount)
                {
                    clickPos = Input.GetTouch(i).position;
                    // ScreenToWorldPoint reads z as distance in front of the camera, so the depth
                    // is the gap between the camera's z and MeasurementPoint: a camera at z = -10
                    // gives |-10 - (-5.963)| = 4.037.
                    clickPos.z = Mathf.Abs(cameraPos.z - MeasurementPoint);

                    // Only Began presses; a resting finger (Stationary) keeps its press and onTime
                    // runs on to LONG_PRESS.
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        isTouch = true;
                        onTouchFlg[i] = true;
                        onTouch(clickPos, i);
                    }
                    //ドラッグ（マウスとは状態が異なる
                    else if (Input.GetTouch(i).phase == TouchPhase.Moved)
                    {
                        moveTouch(clickPos, i);
                    }
                    //リリース
                    // onTouchFlg stays set, so the slot is cleared once the touch is gone.
                    else if(Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled)
                    {
                        offTouch(clickPos, i);
                    }
                    
                }
                else
                {
                    // A slot with no touch this frame is cleared once, and only if it was pressed,
                    // so a finished touch keeps its TAP or FLICK result until the following Check.
                    if (onTouchFlg[i])
                    {
                        onTouchFlg[i] = false;
                        operationDestroy(i);
                    }
                }
            }
        }
        else
        {
            if (Camera.main)
            {
                cameraPos = Camera.main.transform.position;
            }

            clickPos = Input.mousePosition;
            // The mouse uses slot 0 only, with the same depth rule as touches.
            clickPos.z = Mathf.Abs(cameraPos.z - MeasurementPoint);

            //マウスが押された
            if (Input.GetMouseButtonDown(0))
            {
                //クリックフラグを有効に
                onTouchFlg[0] = true;
                
                onTouch(clickPos, 0);
            }
            //ドラッグ
            else if (Input.GetMouseButton(0))
            {

                // A held button counts as a drag only when the cursor differs from the press
                // position; z is equal on both sides, so only screen x and y decide.
                if(onSPos[0] != clickPos)
                {
                    moveTouch(clickPos, 0);
                }

            }
            //リリース
            else if (Input.GetMouseButtonUp(0))
            {
                onTouchFlg[0] = false;

                offTouch(clickPos, 0);
                
            }
            else
            {
                // No button activity this frame: slot 0 is wiped, which also clears the TAP or
                // FLICK set on the release frame.
                onTouchFlg[0] = false;
                operationDestroy(0);
            }

        }
    }
    /// <summary>
    /// Starts a press: records both positions, resets the timer and picks a target. Camera.main
    /// must exist, since it is used here without a check.
    /// </summary>
    public static void onTouch(Vector3 pos, int index)
    {
        Ray ray = Camera.main.ScreenPointToRay(pos);

        //最初にクリックした位置の情報
        onSPos[index] = pos;
        onPos[index] = Camera.main.ScreenToWorldPoint(pos);

        //クリック中にする
        Operation.onOperation[index] = OPERATION;
        Operation.onTime[index] = 0.0f;

        // RaycastAll returns every collider on the ray at any distance. The loop keeps the hit
        // whose GameObject has the highest layer number, keeping the earlier hit on ties, and
        // falls back to hits[0] when all hits are on layer 0.
        RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, Mathf.Infinity);

        if (hits.Length > 0)
        {
            int top = 0;
            int topIndex = 0;
            for (int i = 0; i < hits.Length; i++)
            {
                Collider c = hits[i].collider;
               
                if (top < c.transform.gameObject.layer)
                {
                    topIndex = i;
                    top = c.transform.gameObject.layer;
                }

            }           
            onObj[index] = hits[topIndex].transform.gameObject;

            if (onObj[index] != null)
            {
                onObjName[index] = onObj[index].name;
            }
            else
            {
                onObjName[index] = string.Empty;
            }
        }        
        else
        {
            onObjName[index] = string.Empty;
        }
    }


    public static void moveTouch(Vector3 pos, int index)
    {
        Ray ray = Camera.main.ScreenPointToRay(pos);

        //ドラッグ中の位置の情報
        moveSPos[index] = pos;
        movePos[index] = Camera.main.ScreenToWorldPoint(pos);

        // Any drag sets FLICK, replacing OPERATION or LONG_PRESS, before the same top-layer
        // raycast picks moveObj.
        Operation.onOperation[index] = FLICK;

        RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, Mathf.Infinity);

        if (hits.Length > 0)
        {
            int top = 0;
            int topIndex = 0;
            for (int i = 0; i < hits.Length; i++)
            {
                Collider c = hits[i].collider;

                if (top < c.transform.gameObject.layer)
                {
                    topIndex = i;
                    top = c.transform.gameObject.layer;
                }
            }
            moveObj[index] = hits[topIndex].transform.gameObject;

            if (moveObj[index] != null)
            {
                moveObjName[index] = moveObj[index].name;
            }
            else
            {
                moveObjName[index] = string.Empty;
            }
        }
        else
        {
            moveObjName[index] = string.Empty;
        }
    }

    public static void offTouch(Vector3 pos, int index)
    {
        Ray ray = Camera.main.ScreenPointToRay(pos);

        //離した位置の情報
        offSPos[index] = pos;
        offPos[index] = Camera.main.ScreenToWorldPoint(pos);

        // Only the mouse path tests for a flick here: any exact difference in world x or y between
        // press and release marks FLICK. Touch input relies on Moved phases instead.
        if (isTouch == false)
        {
            if (onPos[index].x != offPos[index].x || onPos[index].y != offPos[index].y)
            {
                Operation.onOperation[index] = FLICK;
            }
        }

        //クリック中だったらタップにする
        if (Operation.onOperation[index] == OPERATION)
        {
            // A release still in OPERATION becomes TAP while LONG_PRESS and FLICK are kept, so
            // this step must follow the flick test.
            Operation.onOperation[index] = TAP;
        }        

        RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, Mathf.Infinity);

        if (hits.Length > 0)
        {
            int top = 0;
            int topIndex = 0;
            for (int i = 0; i < hits.Length; i++)
            {
                Collider c = hits[i].collider;

                if (top < c.transform.gameObject.layer)
                {
                    topIndex = i;
                    top = c.transform.gameObject.layer;
                }
            }
            offObj[index] = hits[topIndex].transform.gameObject;
            if (offObj[index] != null)
            {
                offObjName[index] = offObj[index].name;
            }
            else
            {
                offObjName[index] = string.Empty;
            }
        }
        else
        {
            // With no hit the release positions are zeroed too, after the state has already been
            // decided from them.
            offObjName[index] = string.Empty;
            offSPos[index] = Vector3.zero;
            offPos[index] = Vector3.zero;
        }
    }

    //入力情報の破棄
    public static void operationDestroy(int index)
    {
        // Returns a slot to its starting values: NO_OPERATION, a zero timer, zero vectors, null
        // objects and empty names.
        onOperation[index] = NO_OPERATION;
        onTime[index] = 0.0f;
        onTouchFlg[index] = false;

        onPos[index] = Vector3.zero;
        movePos[index] = Vector3.zero;
        offPos[index] = Vector3.zero;

        onSPos[index] = Vector3.zero;
        moveSPos[index] = Vector3.zero;
        offSPos[index] = Vector3.zero;

        onObj[index] = null;
        moveObj[index] = null;
        offObj[index] = null;

        onObjName[index] = string.Empty;
        moveObjName[index] = string.Empty;
        offObjName[index] = string.Empty;
    }

    public static void operationDestroyAll()
    {
        // Clears every slot, three in all, one at a time.
        for (int i = 0; i < Operation.onOperation.Length; i++)
        {
            Operation.operationDestroy(i);
        }
    }
}
