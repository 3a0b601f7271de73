AssetBundle
door
 R_Y_90 0.9,2.1,0.05 0.45,1.05,0
conchData:ConchData
 subs=R_Y_90
 boundsMin=0,0,-0.025
 boundsMax=0.9,2.1,0.025
