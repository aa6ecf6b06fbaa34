/*
 * Dialog type that adds nothing of its own to UniversalDialog.
 */
using UnityEngine;

namespace Pics.Controllers.Dialog
{
    public class BeggarDialogController :UniversalDialog
    {
      
    }
}
