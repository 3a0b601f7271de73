// HomeTypeCore.InputFilter: reads UnityEngine.Input once a frame (Update) into the values that the camera and
// object handlers share through SignalSends.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
    public class InputFilter
    {
        // A release is a click when the pointer stayed within ClickSlop pixels of the press; a second left click
        // within DoubleClickTime seconds of the first makes a double click.
        private const float ClickSlop = 4f;
        private const float DoubleClickTime = 0.3f;
        private static readonly KeyCode[] allKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

        // Mouse button pressed, released or held (after its press frame) this frame, as its index + 1:
        // 1 left, 2 right, 3 middle; 0 for none. The lowest button wins when several do the same.
        public int mouseDownValue;
        public int mouseUpValue;
        public int mouseDragValue;
        // Click events come on a later frame than the release, so they never share a frame with a press or release:
        // RightClick and DoubleClick on the next one, SingleClick once the double-click time has passed.
        public MouseEvent mouseEvent;
        public Vector3 mousePosition;
        public Vector3 mouseDowmPosition;
        // Axes "Mouse X"/"Mouse Y" (pointer delta), "Mouse ScrollWheel", "Horizontal"/"Vertical" (keys), and Time.deltaTime.
        public float mx, my, scrollWheel, moveH, moveV, deltaTime;
        // The key released this frame, and the keys held.
        public KeyCode keyCodeUp;
        public List<KeyCode> keyCodes = new List<KeyCode>();
        // What a handler's ray hit for this frame's event (SetHit); cleared by Update.
        public RaycastHit hit;

        private readonly Vector3[] pressPositions = new Vector3[3];
        private readonly bool[] moved = new bool[3];
        private MouseEvent pending;
        private float singleClickTime = -1f;
        private bool onScreen = true;

        public void SetHit(RaycastHit hit)
        {
            this.hit = hit;
        }

        // While busy (loading) everything reads as idle and clicks in progress are dropped.
        public void Update(bool busy)
        {
            hit = new RaycastHit();
            mouseEvent = MouseEvent.Unused;
            mouseDownValue = mouseUpValue = mouseDragValue = 0;
            mx = my = scrollWheel = moveH = moveV = 0f;
            keyCodeUp = KeyCode.None;
            keyCodes.Clear();
            deltaTime = Time.deltaTime;
            mousePosition = Input.mousePosition;
            if (busy)
            {
                pending = MouseEvent.Unused;
                singleClickTime = -1f;
                return;
            }

            mx = Input.GetAxis("Mouse X");
            my = Input.GetAxis("Mouse Y");
            scrollWheel = Input.GetAxis("Mouse ScrollWheel");
            moveH = Input.GetAxis("Horizontal");
            moveV = Input.GetAxis("Vertical");
            foreach (KeyCode k in allKeys)
            {
                if (k == KeyCode.None)
                {
                    continue;
                }
                if (Input.GetKey(k))
                {
                    keyCodes.Add(k);
                }
                if (keyCodeUp == KeyCode.None && Input.GetKeyUp(k))
                {
                    keyCodeUp = k;
                }
            }

            for (int b = 0; b < 3; b++)
            {
                if (Input.GetMouseButtonDown(b))
                {
                    if (mouseDownValue == 0)
                    {
                        mouseDownValue = b + 1;
                    }
                    mouseDowmPosition = mousePosition;
                    pressPositions[b] = mousePosition;
                    moved[b] = false;
                }
                else if (Input.GetMouseButtonUp(b))
                {
                    if (mouseUpValue == 0)
                    {
                        mouseUpValue = b + 1;
                    }
                    if (!moved[b] && (mousePosition - pressPositions[b]).magnitude <= ClickSlop)
                    {
                        Clicked(b);
                    }
                }
                else if (Input.GetMouseButton(b))
                {
                    moved[b] |= (mousePosition - pressPositions[b]).magnitude > ClickSlop;
                    if (mouseDragValue == 0)
                    {
                        mouseDragValue = b + 1;
                    }
                }
            }

            if (mouseDownValue == 0 && mouseUpValue == 0)
            {
                if (pending != MouseEvent.Unused)
                {
                    mouseEvent = pending;
                    pending = MouseEvent.Unused;
                }
                else if (singleClickTime >= 0f && Time.time - singleClickTime > DoubleClickTime)
                {
                    mouseEvent = MouseEvent.SingleClick;
                    singleClickTime = -1f;
                }
            }

            // The frame the pointer leaves the screen reports LostFocus.
            bool inside = mousePosition.x >= 0f && mousePosition.y >= 0f && mousePosition.x <= Screen.width && mousePosition.y <= Screen.height;
            if (onScreen && !inside && mouseEvent == MouseEvent.Unused)
            {
                mouseEvent = MouseEvent.LostFocus;
            }
            onScreen = inside;
        }

        private void Clicked(int button)
        {
            if (button == 1)
            {
                pending = MouseEvent.RightClick;
            }
            else if (button == 0 && singleClickTime >= 0f && Time.time - singleClickTime <= DoubleClickTime)
            {
                pending = MouseEvent.DoubleClick;
                singleClickTime = -1f;
            }
            else if (button == 0)
            {
                singleClickTime = Time.time;
            }
        }
    }
}
