AssetBundle
sliding_window
 frame 1.5,1.2,0.1 0,0.6,0
 R_Y_90 0.75,1.2,0.05 0.375,0.6,0
conchData:ConchData
 subs=frame,R_Y_90
 boundsMin=-0.75,0,-0.05;0,0,-0.025
 boundsMax=0.75,1.2,0.05;0.75,1.2,0.025
