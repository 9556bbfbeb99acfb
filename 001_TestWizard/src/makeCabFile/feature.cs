namespace makeCabFile {
    /// <summary>
    /// The settings of the master.xml feature that AddFiles is inside. A value type, so the copy
    /// pushed for each element brings the parent's settings back when it is popped.
    /// </summary>
    struct feature {
        public string id;
        public string name;
        public bool hidden;
        public bool cedeploy;
        public bool ischecked;
    }
}
