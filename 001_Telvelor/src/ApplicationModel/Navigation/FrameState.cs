/*
 * Serializable map of string keys to PageState, with a NavigationState string settable only inside
 * this assembly.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telvelor.ApplicationModel.Navigation
{
    [DataContractAttribute]
    public class FrameState : Dictionary<string, PageState>
    {
        [DataMemberAttribute]
        public string NavigationState { get; internal set; }
    }
}
