/*
 * Shows a product description pop-up after a delay and hides it after another delay. Open and
 * Stop/Close coordinate through isEnable. Open sets it, waits openDelay, and fills the panel only
 * if the flag is still set. Stop clears it, and Close hides the panel after cloasDelay unless
 * something set the flag again during the wait. Hovering the panel keeps it open through
 * OnHoverOver, and leaving it closes it through OnHoverOut.
 */
using UnityEngine;
using System.Collections;


public class NGUIDescribeController : MonoBehaviour {
    public GameObject panel;
    public Camera camera;

    public float openDelay;
    // Rest local position of the pop-up; ObjectImageController puts it back here on mouse exit.
    public Vector3 pos;
    private float cloasDelay;
    private bool isEnable;

    private string last;
    private HomeTypeCore.ImageData currentida;
    private Vector3 currentpos;
    private string gotoURL;

    public void Stop()
    {
        isEnable = false;
        StartCoroutine(Close());
    }

    public IEnumerator Open(HomeTypeCore.ImageData ida, Vector3 pos)
    {
        isEnable = true;
        NGUITools.SetActive(panel, false);

        currentida = ida;
        currentpos = pos;

        yield return new WaitForSeconds(openDelay);
        // currentida is overwritten by every later Open. For example, with Open(A) and then
        // Open(B) inside openDelay, A's URL check fails and only B is shown.
        if (ida.popDescribe && isEnable && currentida.modelURL == ida.modelURL) {
            Debug.Log(currentida.title + "," + pos);
            SetPosition(pos);
            NGUITools.SetActive(panel, true);

            UILabel title = panel.transform.FindChild("Title").GetComponent<UILabel>();
            title.text = currentida.title;

            UILabel price = panel.transform.FindChild("Price").GetComponent<UILabel>();
            price.text = currentida.describe_price;

            UILabel spec = panel.transform.FindChild("Spec").GetComponent<UILabel>();
            spec.text = currentida.describe_spec;

            UILabel describe = panel.transform.FindChild("Describe").GetComponent<UILabel>();
            describe.text = currentida.describe;

            UIButton b1 = panel.transform.FindChild("Button1").GetComponent<UIButton>();
            // Button1 is always hidden. Button2 appears only when the item has a gotoURL, which
            // OnBuy later opens.
            NGUITools.SetActive(b1.gameObject, false);

            UIButton b2 = panel.transform.FindChild("Button2").GetComponent<UIButton>();
            if (currentida.gotoURL != string.Empty) {
                NGUITools.SetActive(b2.gameObject, true);
                gotoURL = currentida.gotoURL;
            } else {
                NGUITools.SetActive(b2.gameObject, false);
            }
        }
        
    }

    public IEnumerator Close()
    {
        yield return new WaitForSeconds(cloasDelay);
        // If OnHoverOver or Open set isEnable during the wait, the panel stays visible.
        if (!isEnable) {
            NGUITools.SetActive(panel, false);
        }       
    }

    public void OnHoverOver()
    {
        isEnable = true;
    }

    public void OnHoverOut()
    {
        Stop();
    }

    private void SetPosition(Vector3 pos) {
        // The pos argument is not used. The panel goes to the world point of the last NGUI touch
        // or mouse position, as seen through camera.
        Vector2 mousePos = UICamera.lastTouchPosition;
        Vector3 worldpos = camera.ScreenToWorldPoint(mousePos);
        
        panel.transform.position = worldpos;
    }

    public void OnBuy()
    {
        Application.OpenURL(gotoURL);
    }

    public void OnViewDetailedInformation()
    {

    }


    
}
