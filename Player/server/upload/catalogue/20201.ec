AssetBundle
sliding_window
 frame 1.5,1.2,0.1 0,0.6,0
conchData:ConchData
 subs=frame
 boundsMin=-0.75,0,-0.05
 boundsMax=0.75,1.2,0.05
