// Stand-in for SRDebugger's options change delegate.
public delegate void SROptionsPropertyChanged(object sender, string propertyName);
