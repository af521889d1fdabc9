/*
 * Runs every target in ValidateTargets through that target's own LogAssert and passes FileName, so
 * each result is reported under that file name.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Exception = System.Exception;
using Object = System.Object;
using UString = System.String;

namespace Game.Scripts
{
    public class Validator
    {
        public IEnumerable<ValidateTarget> ValidateTargets { private get; set; }
        public string FileName { private get; set; }

        /// <summary>
        /// Checks each target and logs its result under the file name.
        /// </summary>
        public void Validate()
        {
            // A null ValidateTargets makes the foreach throw NullReferenceException, so set it
            // before calling Validate. Targets are checked in enumeration order.
            foreach (ValidateTarget target in ValidateTargets)
                ValidateTarget(target);
        }

        private void ValidateTarget(ValidateTarget target)
        {
            target.LogAssert(this.FileName);
        }

        private void LogAssert()
        {
            Ixtarex.Logs.Log.Debug("");
        }
    }
}
