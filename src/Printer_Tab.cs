/*
 * Sends itself to its printer as a print job unless one is already running, and destroys itself
 * when the printer reports the job done.
 */
using UnityEngine;

public class Printer_Tab : MonoBehaviour
{
    public Animator loadingAnim;
    public Printer printer;

    void Start()
    {

    }

    public void SendThisToPrint()
    {
        if (printer.printer_Tab != null)
        {
            return;
        }
        printer.SendToPrint(this);
        loadingAnim.Play("Loading");
    }

    public void TaskDone()
    {
        Destroy(gameObject);
    }
}
