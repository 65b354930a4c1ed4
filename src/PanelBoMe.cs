using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The parent gate ("bố mẹ") in front of the parent area: a multiplication a young child can't
/// answer, typed by the parent. The right answer opens the parent area, and Home then scales the
/// gate away and destroys it; a wrong one shows a message and asks another.
/// </summary>
public class PanelBoMe : MonoBehaviour
{
    /// <summary>
    /// Which page of the parent area to open once the gate is passed (1: order page, 2: learning
    /// results, 10: from a locked lesson).
    /// </summary>
    public int indexChild;

    public Text textQuestion;
    public InputField inputAnswer;
    /// <summary>Shown after a wrong answer.</summary>
    public Text textMessage;

    private int answer;
    private bool isPassed;

    private void Start()
    {
        textMessage.text = "";
        NewQuestion();
    }

    /// <summary>
    /// The OK button: checks the typed answer.
    /// </summary>
    public void OnClickXacNhan()
    {
        if (isPassed)
        {
            return;
        }
        int typed;
        if (int.TryParse(inputAnswer.text.Trim(), out typed) && typed == answer)
        {
            isPassed = true;
            textMessage.text = "";
            // Run on Home: the coroutine itself closes this gate.
            HomeManager.instance.StartCoroutine(HomeManager.instance.delayOnClickInfoParent(indexChild, "ParentLock", false));
        }
        else
        {
            textMessage.text = "Chưa đúng rồi, bố mẹ thử lại nhé!";
            NewQuestion();
        }
    }

    /// <summary>
    /// The close button: back to where the gate was opened.
    /// </summary>
    public void OnClickClose()
    {
        if (!isPassed)
        {
            Destroy(gameObject);
        }
    }

    private void NewQuestion()
    {
        int a = Random.Range(3, 10);
        int b = Random.Range(3, 10);
        answer = a * b;
        textQuestion.text = "Bố mẹ hãy nhập kết quả: " + a + " x " + b + " = ?";
        inputAnswer.text = "";
    }
}
