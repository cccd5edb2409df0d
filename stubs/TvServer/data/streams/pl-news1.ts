stream pl-news1
