stream pl-news2
