/*
 * Sends user feedback to the server and reports the outcome through NGUICommUIController's general
 * message state. OnSubmitFeedback trims the inputs, rejects empty content or contact with a
 * message in feedbackMsg, and otherwise posts a form through the root's JSonManager.
 * Feedback_Callback then fills the controller's v_ fields and switches its state to show the
 * message.
 */
using UnityEngine;



public class NGUIFeedbackController : MonoBehaviour {
    public string feedbackMsg;

    private JSonManager jsonManager;
    private NGUICommUIController controller;

    void Awake()
    {
        jsonManager = transform.root.GetComponent<JSonManager>();
        controller = transform.root.GetComponent<NGUICommUIController>();
    }

	// Use this for initialization
	void OnEnable () {
        // Clears any earlier validation message each time the form is shown.
        feedbackMsg = string.Empty;
	}

    public void OnSubmitFeedback(string content,string name,string contact)
    {
        content = content.Trim();
        name = name.Trim();
        contact = contact.Trim();

        // Only content and contact are required, so the name may be empty.
        if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(contact))
        {
            feedbackMsg = "内容和联系方式不能为空!";
        }
        else
        {
            WWWForm form = new WWWForm();
            form.AddField("tradeId", Database.tradeId_saveFeedback);

            form.AddField("feedback", content);
            form.AddField("trueName", name);
            form.AddField("contact", contact);

            if (jsonManager != null)
            {
                // Without a JSonManager on the root, no request is sent and no message appears.
                StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "Feedback_Callback"));
            }            
        }
    }

    private void Feedback_Callback()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Debug.Log("OK");

            controller.v_joy = true;
            controller.v_angry = false;
            controller.v_warn = false;
            controller.v_message = "提交成功！谢谢。";
            controller.v_cancelbutton = false;
            // After success the message returns to Normal. After failure it returns to Feedback so
            // the user can try again.
            controller.v_returnState = NGUICommUIController.UIState.Normal;
        } else {
            controller.v_joy = false;
            controller.v_angry = true;
            controller.v_warn = false;
            controller.v_message = "提交失败！请再试一次。";
            controller.v_cancelbutton = false;
            controller.v_returnState = NGUICommUIController.UIState.Feedback;
        }
        controller.SetState(NGUICommUIController.UIState.Normal);
        controller.SetState(NGUICommUIController.UIState.VersatileMessage);
    }
}
