/*
 * Validates WinForms controls with ordered lists of validators, keyed by control. Each control can
 * be checked in two ways: all controls at once through Valide, or one control through its
 * Validating event, which the registration hooks. Both paths stop at a control's first failing
 * validator, show its message through the shared ErrorProvider, and store it in Errors. A pass
 * clears the control's message. EnableValidate switches CausesValidation on every registered
 * control, which decides whether Validating fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement.Validator
{
    public class ContainerControlValidator
    {
        public ContainerControlValidator(ContainerControl container, ErrorProvider errProvider)
        {
            containerToValid = container;
            errPovider = errProvider;
        }

        private Dictionary<Control, IValidator[]> controlsToValidate = new Dictionary<Control, IValidator[]>();
        private ContainerControl containerToValid;
        private ErrorProvider errPovider;

        /// <summary>
        /// Holds at most one message per control: the message of the first validator that failed.
        /// </summary>
        private Dictionary<Control, string> errMsgs = new Dictionary<Control, string>(); 
        public Dictionary<Control, string> Errors
        {
            get { return errMsgs; }
        }

        private bool enableValidate = true;
        public bool EnableValidate
        {
            get { return enableValidate; }
            set
            {
                // Returns early when the value is unchanged, so the loop below does not run.
                if (value == enableValidate)
                    return;

                enableValidate = value;

                foreach (Control ctrl in controlsToValidate.Keys)
                {
                    ctrl.CausesValidation = enableValidate;
                }
            }
        }
        
        private bool isValid = true;
        /// <summary>
        /// Validators run in array order for each control. For example, with validators A and B
        /// where A passes and B fails, A first clears the error, then B sets it. Returns false if
        /// any control failed.
        /// </summary>
        public bool Valide()
        {
            // The flag is reset so that the result reflects only this pass, not earlier Validating
            // events.
            isValid = true;
            errMsgs.Clear();

            foreach (Control ctrl in controlsToValidate.Keys)
            {
                IValidator[] validators = controlsToValidate[ctrl];

                foreach (IValidator valitor in validators)
                {
                    if (!valitor.Validate(ctrl))
                    {
                        errPovider.SetError(ctrl, valitor.ErrorMessage);
                        errMsgs[ctrl] = valitor.ErrorMessage;
                        if (isValid)
                            isValid = false;
                        break;
                    }
                    else
                    {
                        errPovider.SetError(ctrl, string.Empty);
                        errMsgs.Remove(ctrl);  
                    }
                }
            }

            return isValid; 
        }

        /// <summary>
        /// A null or empty validator array registers nothing. If the control is already registered,
        /// its first array stays in the map, but each call still attaches another Validating
        /// handler using the new validators.
        /// </summary>
        public void SetControlValitors(Control controlToValidate, params IValidator[] validators)
        {
            if (validators == null || validators.Length == 0)
                return;

            if(!controlsToValidate.Keys.Contains(controlToValidate))
                controlsToValidate.Add(controlToValidate, validators);

            controlToValidate.Validating += delegate(object sender, System.ComponentModel.CancelEventArgs e)
            {
                foreach (IValidator valitor in validators)
                {
                    if (!valitor.Validate(controlToValidate))
                    {
                        // Cancelling the event keeps focus on the invalid control.
                        e.Cancel = true;
                        errPovider.SetError(controlToValidate, valitor.ErrorMessage);
                        errMsgs[controlToValidate] = valitor.ErrorMessage;
                        // This writes the field that Valide also uses, and Valide resets it on its
                        // next run.
                        isValid = false;

                        return;
                    }
                    else
                    {
                        errPovider.SetError(controlToValidate, string.Empty);
                        errMsgs.Remove(controlToValidate);
                    }
                }
            };
        }

        /// <summary>
        /// Only the map entry is removed, so Valide and EnableValidate skip the control. The
        /// Validating handler attached earlier stays on it.
        /// </summary>
        public void RemoveControl(Control ctrl)
        {
            if (ctrl == null)
                return;

            if (controlsToValidate.Keys.Contains(ctrl))
                controlsToValidate.Remove(ctrl);
        }
    }
}
