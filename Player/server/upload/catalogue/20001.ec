AssetBundle
sofa_fabric
 frame 2.1,0.4,0.9 0,0.2,0
 cushion 2.1,0.45,0.9 0,0.625,0
conchData:ConchData
 subs=frame,cushion
 boundsMin=-1.05,0,-0.45;-1.05,0.4,-0.45
 boundsMax=1.05,0.4,0.45;1.05,0.85,0.45
