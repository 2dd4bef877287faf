namespace My {
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
    internal class MyComputer : global::Microsoft.VisualBasic.Devices.Computer {
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerHiddenAttribute()]
        public MyComputer() {
        }
    }
}
