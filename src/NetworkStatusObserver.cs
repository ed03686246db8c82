// Observer told by the NetworkStatusCentre when the network comes or goes.
public delegate void NetworkStatusObserver(bool networkAvailable);
